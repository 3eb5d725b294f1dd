using System;
using System.Net;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// This method returns the InnerText of the child element "q:elementName", looked up
        /// through the "q" prefix in xmlns. If the element is missing, or the XPath lookup throws,
        /// it returns defaultValue.
        /// </summary>
        private string ReadStringNode(XmlNamespaceManager xmlns, XmlNode node, string elementName, string defaultValue)
        {
            string result = defaultValue;

            try
            {
                // The element name is spliced into the XPath expression as is. A name that is not
                // a valid XPath step throws, and the catch block then returns the default.
                var element = node.SelectSingleNode($"q:{elementName}", xmlns);

                if (element != null)
                {
                    // A present but empty element yields the empty string, not defaultValue.
                    result = element.InnerText;
                }
            }
            catch
            {
                result = defaultValue;
            }

            return result;
        }
        /// <summary>
        /// This method works like ReadStringNode, but the text is parsed with Convert.ToBoolean.
        /// Only "True" or "False" (case-insensitive, surrounding whitespace allowed) parse; any
        /// other text, such as "1" or "yes", falls back to defaultValue.
        /// </summary>
        private bool ReadBoolNode(XmlNamespaceManager xmlns, XmlNode node, string elementName, bool defaultValue)
        {
            bool result = defaultValue;

            try
            {
                var element = node.SelectSingleNode($"q:{elementName}", xmlns);

                if (element != null)
                {
                    result = Convert.ToBoolean(element.InnerText);
                }
            }
            catch
            {
                result = defaultValue;
            }

            return result;
        }
        /// <summary>
        /// This method works like ReadStringNode, but the text is parsed with Convert.ToInt32 using
        /// the current culture. Non-numeric text, an empty element, or a value outside the Int32
        /// range (for example "3000000000") all fall back to defaultValue.
        /// </summary>
        private int ReadIntNode(XmlNamespaceManager xmlns, XmlNode node, string elementName, int defaultValue)
        {
            int result = defaultValue;

            try
            {
                var element = node.SelectSingleNode($"q:{elementName}", xmlns);

                if (element != null)
                {
                    result = Convert.ToInt32(element.InnerText);
                }
            }
            catch
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// This method asks the service for the location stored for a floating license. It returns
        /// true only when the response passes VerifyReturnValue. On failure, location is empty and
        /// message says why.
        /// </summary>
        public bool GetFloatingLicenseLocation(string webServiceUrl, string activationKey, out string location, out string message)
        {
            bool result = false;

            message = string.Empty;
            location = string.Empty;

            // The service must be initialized and its URL set before the encrypted request below
            // is built. The same two calls, in the same order, open every web method in this file.
            InitializeWebService();
            SetWebServiceUrl(webServiceUrl);

            string responseXml = string.Empty;

            try
            {
                // Spaces are stripped and the key is upper-cased before encryption, so "ab cd" and
                // "ABCD" encrypt to the same value. A null activationKey throws
                // NullReferenceException here, which the WebException handler below does not
                // catch.
                activationKey = activationKey.Replace(" ", "");
                activationKey = activationKey.ToUpper();

                var encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.EncryptionPassword, encryptionEncoding);

                // The endpoint type is chosen from the URL. An ASP file address uses the plain ASP
                // service, and any other address uses the SOAP client with the configured binding.
                var isAspFile = IsWebServiceAddressAspFile(webServiceUrl);

                if (isAspFile)
                {
                    responseXml = GetFloatingLicenseLocation(GetQlmAspService(webServiceUrl), encryptedActivationKey, out location);
                }
                else
                {
                    var service = GetQlmService(webServiceUrl, GetWebServiceBinding(), enableSoapExtension);

                    // The async SOAP call is waited on synchronously with .Result, so this method
                    // blocks until the service answers.
                    responseXml = service.GetFloatingLicenseLocationAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey).Result.result;
                }
            }
            catch (WebException wex)
            {
                responseXml = HandleWebException(Resources.WebServiceError, wex, webServiceUrl);
            }

            // Verification runs in its own try block, after the request block. A response produced
            // by the WebException handler is therefore still parsed, and a parsing failure is
            // reported through message instead of being thrown.
            try
            {
                ILicenseInfo licenseInfo = new LicenseInfo();
                // VerifyReturnValue decides success from responseXml alone. After a WebException,
                // responseXml holds the text from HandleWebException, and the verdict on that text
                // decides the result.
                if (VerifyReturnValue(responseXml, out licenseInfo, out message))
                {
                    // location is set only when verification passes. On any failure, the caller
                    // gets the empty string assigned at the start.
                    location = licenseInfo.location;

                    result = true;
                }
            }
            catch (Exception ex)
            {
                // Parsing or verification exceptions become a formatted message, and the result
                // stays false.
                message = string.Format(Resources.UnableVerifyFloatingLic, ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Sets the location of a floating license.
        /// </summary>
        /// <param name="webServiceUrl">
        /// The web service that will be used to set the floating license location.
        /// </param>
        /// <param name="activationKey">Specifies the activation key that the floating license will be part of.</param>
        /// <param name="location">Specifies the TCP/IP or UNC location for a floating license.</param>
        /// <param name="response">The response returned by the web service.</param>
        /// <returns>Returns a boolean value indicating whether the operation succeeded.</returns>
        /// <example>
        /// <code>
        /// using System;
        /// using System.Collections.Generic;
        /// using System.Linq;
        /// using System.Text;
        /// 
        /// namespace ConsoleReg
        /// {
        ///     class Example_SetFloatingLicenseLocation
        ///     {
        ///         static void Main(string[] args)
        ///         {
        ///             var qlmLicense = new QlmLicenseLib.QlmLicense();
        ///             var response = string.Empty;
        /// 
        ///             var webServiceUrl = @"http://localhost/qlmservice.asmx";
        ///             var activationKey = "CUSTOM_FLOAT-TEST8-COS-TEST";
        /// 
        ///             var success = qlmLicense.SetFloatingLicenseLocation(webServiceUrl, activationKey, @"\\otherserver\QLM Floating\MyProduct.lic", out response);
        ///             Console.WriteLine(response);
        /// 
        ///             webServiceUrl = @"http://localhost/qlmservice.aspx";
        ///             success = qlmLicense.SetFloatingLicenseLocation(webServiceUrl, activationKey, @"\\otherserver\QLM Floating\MyProduct.lic", out response);
        ///             Console.WriteLine(response);
        /// 
        ///             Console.WriteLine();
        ///             Console.Write("Press any key to continue . . . ");
        ///             Console.ReadKey(true);
        ///         }
        ///     }
        /// }
        /// </code>
        /// </example>
        public bool SetFloatingLicenseLocation(string webServiceUrl, string activationKey, string location, out string response)
        {
            // The result stays false unless the service response passes VerifyReturnValue,
            // whichever endpoint type was used.
            bool result = false;

            response = string.Empty;

            InitializeWebService();
            SetWebServiceUrl(webServiceUrl);

            try
            {
                // Spaces are stripped and the key is upper-cased before encryption, as in
                // GetFloatingLicenseLocation, so both calls send the same encrypted key for the
                // same license.
                activationKey = activationKey.Replace(" ", "");
                activationKey = activationKey.ToUpper();

                var encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.EncryptionPassword, encryptionEncoding);

                if (IsWebServiceAddressAspFile(webServiceUrl))
                {
                    response = SetFloatingLicenseLocation(GetQlmAspService(webServiceUrl), encryptedActivationKey, location);
                }
                else
                {
                    var service = GetQlmService(webServiceUrl, GetWebServiceBinding(), enableSoapExtension);

                    response = service.SetFloatingLicenseLocationAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, location).Result.result;
                }
            }
            catch (WebException wex)
            {
                response = HandleWebException(Resources.WebServiceError, wex, webServiceUrl);
            }

            // This LicenseInfo instance is replaced through the out parameter and never read
            // afterwards. Only the boolean verdict of VerifyReturnValue is used.
            ILicenseInfo service2 = new LicenseInfo();

            var responseMessage = string.Empty;

            // response keeps the raw service text, or the WebException handler text, whatever the
            // verdict. The verification message goes into responseMessage and is not returned to
            // the caller.
            if (VerifyReturnValue(response, out service2, out responseMessage))
            {
                result = true;
            }

            return result;
        }

        public string GetServerProperty(string webServiceUrl, string property, out string response)
        {
            // This overload passes an empty category and delegates to GetServerPropertyEx.
            return GetServerPropertyEx(webServiceUrl, string.Empty, property, out response);
        }

        /// <summary>
        /// Returns the value of a server side property specified by the category based on web service response.
        /// </summary>
        /// <param name="webServiceUrl">The web service that will be used to retrieve the property value.</param>
        /// <param name="category">The category in which the property being retrieved exists.</param>
        /// <param name="property">The name of the property to retrieve the value.</param>
        /// <param name="response">When this method returns, contains the response sent by the web service.</param>
        /// <returns>The server property value.</returns>
        /// <example>
        /// <code>
        /// using System;
        /// using System.Collections.Generic;
        /// using System.Linq;
        /// using System.Text;
        /// 
        /// namespace ConsoleReg
        /// {
        ///     class Example_GetServerProperty
        ///     {
        ///         static void Main(string[] args)
        ///         {
        ///             var qlmLicense = new QlmLicenseLib.QlmLicense();
        ///             var response = string.Empty;
        /// 
        ///             var webServiceUrl = @"http://localhost/qlmservice.asmx";
        ///             Console.WriteLine(qlmLicense.GetServerProperty(webServiceUrl, "TheProductName", out response));
        ///             Console.WriteLine(response);
        /// 
        ///             webServiceUrl = @"http://localhost/qlmservice.aspx";
        ///             Console.WriteLine(qlmLicense.GetServerProperty(webServiceUrl, "TheProductName", out response));
        ///             Console.WriteLine(response);
        /// 
        ///             Console.WriteLine();
        ///             Console.Write("Press any key to continue . . . ");
        ///             Console.ReadKey(true);
        ///         }
        ///     }
        /// }
        /// </code>
        /// </example>
        public string GetServerProperty(string webServiceUrl, string category, string property, out string response)
        {
            // This body is the same as GetServerPropertyEx. response is always assigned, and the
            // property value is returned separately.
            response = string.Empty;

            string serverPropertyValue = string.Empty;

            InitializeWebService();
            SetWebServiceUrl(webServiceUrl);

            try
            {
                // Only the property name is encrypted. The category is sent as given on both
                // paths.
                var encodedProperty = wsUtils.Encrypt(property, wsUtils.EncryptionPassword, encryptionEncoding);

                if (IsWebServiceAddressAspFile(webServiceUrl))
                {
                    response = GetWebServerProperty(GetQlmAspService(webServiceUrl), encodedProperty, category, out serverPropertyValue);
                }
                else
                {
                    var service = GetQlmService(webServiceUrl, GetWebServiceBinding(), enableSoapExtension);

                    var request = new QlmAspService.GetServerPropertyExRequest(QlmWebServiceUtils.soapExtension, encodedProperty, category);

                    var resp = service.GetServerPropertyExAsync(request).Result;

                    response = resp.result;
                    // On the SOAP path, the result text and the property value come from a single
                    // response object.
                    serverPropertyValue = resp.value;
                }
            }
            catch (Exception ex)
            {
                // Every exception type is caught here, unlike the floating-license methods, which
                // catch only WebException. After an error, the return value is still the empty
                // string set at the start.
                response = HandleReadServerPropertyErrors(Resources.WebServiceError, ex, webServiceUrl);
            }

            return serverPropertyValue;
        }

        /// <summary>
        /// Returns the value of a server side property specified by the category and name.
        /// </summary>
        /// <param name="webServiceUrl">The web service that will be used to retrieve the property value.</param>
        /// <param name="category">The category in which the property being retrieved exists.</param>
        /// <param name="property">The name of the property to retrieve the value.</param>
        /// <param name="response">When this method returns, contains the response sent by the web service.</param>
        /// <returns>The server property value.</returns>
        /// <example>
        /// <code>
        /// using System;
        /// using System.Collections.Generic;
        /// using System.Linq;
        /// using System.Text;
        /// 
        /// namespace ConsoleReg
        /// {
        ///     class Example_GetServerPropertyEx
        ///     {
        ///        static void Main(string[] args)
        ///        {
        ///             var qlmLicense = new QlmLicenseLib.QlmLicense();
        ///             var response = string.Empty;
        ///
        ///             var webServiceUrl = @"http://localhost/qlmservice.asmx";
        ///             var property = "TheProductName";
        ///             Console.WriteLine(qlmLicense.GetServerPropertyEx(webServiceUrl, "AppInfo", property, out response));
        ///             Console.WriteLine(response);
        ///
        ///             webServiceUrl = @"http://localhost/qlmservice.aspx";
        ///             Console.WriteLine(qlmLicense.GetServerPropertyEx(webServiceUrl, "AppInfo", property, out response));
        ///             Console.WriteLine(response);
        ///
        ///             Console.WriteLine();
        ///             Console.Write("Press any key to continue . . . ");
        ///             Console.ReadKey(true);
        ///         }
        ///     }
        /// }
        /// </code>
        /// </example>
        public string GetServerPropertyEx(string webServiceUrl, string category, string property, out string response)
        {
            response = string.Empty;

            string serverPropertyValue = string.Empty;

            InitializeWebService();
            SetWebServiceUrl(webServiceUrl);

            try
            {
                // Only the property name is encrypted. The category is sent as given on both
                // paths.
                var encodedProperty = wsUtils.Encrypt(property, wsUtils.EncryptionPassword, encryptionEncoding);

                if (IsWebServiceAddressAspFile(webServiceUrl))
                {
                    response = GetWebServerProperty(GetQlmAspService(webServiceUrl), encodedProperty, category, out serverPropertyValue);
                }
                else
                {
                    var service = GetQlmService(webServiceUrl, GetWebServiceBinding(), enableSoapExtension);

                    var request = new QlmAspService.GetServerPropertyExRequest(QlmWebServiceUtils.soapExtension, encodedProperty, category);

                    var resp = service.GetServerPropertyExAsync(request).Result;

                    response = resp.result;
                    serverPropertyValue = resp.value;
                }
            }
            catch (Exception ex)
            {
                // Every exception type is caught. On error, the return value stays empty and
                // response carries the handler's text.
                response = HandleReadServerPropertyErrors(Resources.WebServiceError, ex, webServiceUrl);
            }

            return serverPropertyValue;
        }

        /// <summary>
        /// Gets the server properties that have been modified since a specified date.
        /// </summary>
        /// <param name="webServiceUrl">The web service that will be used to retrieve update server properties.</param>
        /// <param name="filter">Filter criteria</param>
        /// <param name="dataSet">The dataset of all properties that have been modified after the specified query filter date.</param>
        /// <param name="response">The response returned by the web service.</param>
        /// <remarks>
        /// <para>The below properties can be used in the filter property to reduce the size of the dataset being downloaded.</para>
        /// <para>DateLastModified</para>
        /// <para>&#160;&#160;&#160;&#160;Date</para>
        /// <para>Example="[DateLastModified] &gt; '06/01/2013'"</para>
        /// <para>Category</para>
        /// <para>&#160;&#160;&#160;&#160;Text</para>
        /// <para>Example="Category = 'Category A'"</para>
        /// <para>Name</para>
        /// <para>&#160;&#160;&#160;&#160;Text</para>
        /// <para>Example="Name = 'Property 1'"</para>
        /// <para>Value</para>
        /// <para>Example="Value = 'Orange'"</para>
        /// </remarks>
        /// <example>
        /// <code>
        /// using System;
        /// using System.Collections.Generic;
        /// using System.Linq;
        /// using System.Text;
        /// 
        /// namespace ConsoleReg
        /// {
        ///     class Example_GetServerProperties
        ///     {
        ///         static void Main(string[] args)
        ///         {
        ///             var qlmLicense = new QlmLicenseLib.QlmLicense();
        ///             var response = string.Empty;
        ///             var dataSet = string.Empty;
        ///             
        ///             var webServiceUrl = @"http://localhost/qlmservice.asmx";
        ///             qlmLicense.GetServerProperties(webServiceUrl, string.Empty, ref dataSet, out response);
        ///             Console.WriteLine($"result={response}");
        ///             
        ///             webServiceUrl = @"http://localhost/qlmservice.aspx";
        ///             qlmLicense.GetServerProperties(webServiceUrl, string.Empty, ref dataSet, out response);
        ///             Console.WriteLine($"result={response}");
        ///             
        ///             Console.WriteLine();
        ///             Console.Write("Press any key to continue . . . ");
        ///             Console.ReadKey(true);
        ///         }
        ///     }
        /// }
        /// </code>
        /// </example>
        public void GetServerProperties(string webServiceUrl, string filter, ref string dataSet, out string response)
        {
            // This method writes the results into dataSet and the status text into response. It
            // has no return value, so callers must inspect response to detect failure.
            response = string.Empty;

            InitializeWebService();
            SetWebServiceUrl(webServiceUrl);

            try
            {
                // A non-empty filter gets an "AND " prefix, so "Name = 'Property 1'" is sent as
                // "AND Name = 'Property 1'". An empty or null filter is passed to Encrypt
                // unchanged, with no prefix.
                if (!string.IsNullOrEmpty(filter))
                {
                    filter = $"AND {filter}";
                }

                // The filter is encrypted with the same password and encoding as the other
                // requests. This runs after the prefix is added, so the "AND " prefix is encrypted
                // along with the filter.
                var encodedFilter = wsUtils.Encrypt(filter, wsUtils.EncryptionPassword, encryptionEncoding);

                if (IsWebServiceAddressAspFile(webServiceUrl))
                {
                    response = GetServerProperties(GetQlmAspService(webServiceUrl), encodedFilter, ref dataSet);
                }
                else
                {
                    var service = GetQlmService(webServiceUrl, GetWebServiceBinding(), enableSoapExtension);

                    var request = new QlmAspService.DownloadServerPropertiesRequest(QlmWebServiceUtils.soapExtension, encodedFilter, dataSet);

                    var resp = service.DownloadServerPropertiesAsync(request).Result;

                    response = resp.result;
                    // On the SOAP path, dataSet is replaced by the returned value. The caller's
                    // incoming dataSet is sent with the request first, which is why the parameter
                    // is ref.
                    dataSet = resp.dataSet;
                }
            }
            catch (Exception ex)
            {
                // Every exception type is caught. On error, dataSet keeps whatever value it held
                // when the exception occurred.
                response = HandleReadServerPropertyErrors(Resources.WebServiceError, ex, webServiceUrl);
            }
        }
    }
}
