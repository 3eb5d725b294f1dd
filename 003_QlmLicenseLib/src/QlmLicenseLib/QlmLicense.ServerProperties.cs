/*
 * Reads typed values out of XML nodes with fallback defaults, and makes web-service calls that
 * read or set a floating license location and fetch server properties. Each web method runs
 * InvokeBeforeWebServiceCall and ValidateWebServiceUrl first, then encrypts its input with
 * wsUtils.GetRemoteKey. SupportExtendedSoapMessages then picks the route: a Send… helper aimed at
 * GetServiceEndpoint, or the generated proxy from GetWebServiceProxy. Most failures come back as
 * message or response strings rather than exceptions, and the floating-location methods judge
 * success by parsing the reply XML into an ILicenseInfo.
 */
#nullable disable
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using QlmLicenseLib.QlmWebService;
using QlmLicenseLib.QlmAspService;
using Microsoft.Win32;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography.Xml;
using System.IO.Compression;
using System.Web;
using System.Net.Cache;
using System.Management;
using System.Security.Permissions;
using System.ComponentModel.Design;
using Microsoft.Win32.SafeHandles;
using System.Security.Policy;
using System.Security.Cryptography;
using QlmLicenseLib.Interfaces;

namespace QlmLicenseLib
{
    #region QlmLicense

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Fills the xPath into Constants.XPATH_EXTRA_PROPERTY and selects one node relative to
        /// node. It returns that node's InnerText, or defaultValue when no node matches or any
        /// exception occurs, such as a bad XPath or a null node.
        /// </summary>
        private string ReadXmlString(XmlNamespaceManager xmlNamespaceManager, XmlNode node, string xPath, string defaultValue)
        {
            var ret = defaultValue;
            try
            {
                var xmlNode = node.SelectSingleNode(string.Format(QlmLicenseLib.Constants.XPATH_EXTRA_PROPERTY, xPath), xmlNamespaceManager);
                if (xmlNode != null)
                    ret = xmlNode.InnerText;
            }
            catch
            {
                ret = defaultValue;
            }
            return ret;
        }

        /// <summary>
        /// Same lookup as ReadXmlString, but the text goes through Boolean.Parse. That accepts
        /// "true" or "false" in any letter case, so "True" gives true, while "1" or "yes" throws
        /// and yields defaultValue.
        /// </summary>
        private bool ReadXmlBool(XmlNamespaceManager xmlNamespaceManager, XmlNode node, string xPath, bool defaultValue)
        {
            var ret = defaultValue;
            try
            {
                var xmlNode = node.SelectSingleNode(string.Format(QlmLicenseLib.Constants.XPATH_EXTRA_PROPERTY, xPath), xmlNamespaceManager);
                if (xmlNode != null)
                    ret = Boolean.Parse(xmlNode.InnerText);
            }
            catch
            {
                ret = defaultValue;
            }
            return ret;
        }

        /// <summary>
        /// Same lookup, parsed with Int32.Parse: "42" gives 42. Text such as "4.2", or a value
        /// beyond the Int32 range, throws and returns defaultValue.
        /// </summary>
        private int ReadXmlInt(XmlNamespaceManager xmlNamespaceManager, XmlNode node, string xPath, int defaultValue)
        {
            var ret = defaultValue;
            try
            {
                var xmlNode = node.SelectSingleNode(string.Format(QlmLicenseLib.Constants.XPATH_EXTRA_PROPERTY, xPath), xmlNamespaceManager);
                if (xmlNode != null)
                    ret = Int32.Parse(xmlNode.InnerText);
            }
            catch
            {
                ret = defaultValue;
            }
            return ret;
        }

        #region QlmWebService

        
        /// <summary>
        /// Returns true only when the reply parses into license info, and location is then taken
        /// from that info. On a failed parse, location keeps whatever the extended-SOAP send had
        /// written into it, or stays empty.
        /// </summary>
        public bool GetFloatingLicenseLocation(string webServiceUrl, string activationKey, out string location, out string message)
        {
            var ret = false;
            var content = string.Empty;
            location = string.Empty;
            message = string.Empty;

            InvokeBeforeWebServiceCall();
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                // Dashes are removed before encoding, so "ABCD-EFGH" and "ABCDEFGH" produce the
                // same key.
                activationKey = activationKey.Replace("-", "");
                activationKey = TextEncoder.Encode(activationKey);

                // The server receives only this encrypted form of the encoded key, made with the
                // shared EncryptionKey and the instance's encryptionEncoding.
                string key = wsUtils.GetRemoteKey(activationKey, wsUtils.EncryptionKey, encryptionEncoding);
                var isExtendedSoapMessage = SupportExtendedSoapMessages(webServiceUrl);
                if (isExtendedSoapMessage)
                {
                    content = SendGetFloatingLicenseLocation(GetServiceEndpoint(webServiceUrl), key, ref location);
                }
                else
                {
                    var proxy = GetWebServiceProxy(webServiceUrl, GetWebProxy(), enableSoapExtension);
                    // Result blocks the calling thread until the async proxy call finishes. Only
                    // the result text is used here, so location is filled later from the parsed
                    // reply.
                    content = proxy.GetFloatingLicenseLocationAsync(QlmWebServiceUtils.soapExtension, key).Result.result;
                }
            }
            catch (WebException e)
            {
                // Only WebException is caught in this block. The text from RetryOnWebException
                // then becomes content and is parsed like a normal server reply.
                content = RetryOnWebException(ErrorContextProvider.GetContext(), e, webServiceUrl);
            }

            // The parse runs even when content is still empty. Any exception it throws is turned
            // into message, and the method returns false.
            try
            {
                ILicenseInfo info = LicInfoFactory.GetLicenseInfo();
                if (LicenseInfoProcessor.AssignLicenseInfoFromXML(this, content, ref info, ref message))
                {
                    location = info.FloatingLicenseLocation;
                    ret = true;
                }
            }
            catch (Exception e)
            {
                message = QlmHelpers.GenerateErrorMessage(QlmWebServiceUtils.GetErrorInfo(), ExceptionDescriber.Describe(e));
            }

            return ret;


        }

        
        /// <summary>
        /// Sends the encrypted key and the new location, and passes the raw server reply back
        /// through response. The return value shows whether that reply parsed as license info; the
        /// parser's message is dropped.
        /// </summary>
        public bool SetFloatingLicenseLocation(string webServiceUrl, string activationKey, string location, out string response)
        {

            var ret = false;
            response = string.Empty;
            string message;

            InvokeBeforeWebServiceCall();
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                activationKey = activationKey.Replace("-", "");
                activationKey = TextEncoder.Encode(activationKey);

                string key = wsUtils.GetRemoteKey(activationKey, wsUtils.EncryptionKey, encryptionEncoding);
                var isExtendedSoapMessage = SupportExtendedSoapMessages(webServiceUrl);
                if (isExtendedSoapMessage)
                {
                    response = SendSetFloatingLicenseLocation(GetServiceEndpoint(webServiceUrl), key, location);
                }
                else
                {
                    var proxy = GetWebServiceProxy(webServiceUrl, GetWebProxy(), enableSoapExtension);
                    response = proxy.SetFloatingLicenseLocationAsync(QlmWebServiceUtils.soapExtension, key, location).Result.result;
                }
            }
            catch (WebException e)
            {
                response = RetryOnWebException(ErrorContextProvider.GetContext(), e, webServiceUrl);
            }

            // This parse sits outside any try block, unlike the one in GetFloatingLicenseLocation,
            // so an exception from it reaches the caller.
            ILicenseInfo info = LicInfoFactory.GetLicenseInfo();
            message = string.Empty;
            ret = LicenseInfoProcessor.AssignLicenseInfoFromXML(this, response, ref info, ref message);

            return ret;
        }

      
        /// <summary>
        /// Convenience overload that passes an empty category.
        /// </summary>
        public string GetServerProperty(string webServiceUrl, string property, out string response)
        {
            return GetServerProperty(webServiceUrl, string.Empty, property, out response);
        }

      
        /// <summary>
        /// Encrypts the property name, not a license key. It returns the property value, while
        /// response carries the server's result text. If an exception occurs, response becomes a
        /// formatted error message and the return value stays as last set, which is empty unless
        /// the extended send had filled it.
        /// </summary>
        public string GetServerProperty(string webServiceUrl, string category, string property, out string response)
        {
            var ret = string.Empty;
            response = string.Empty;

            InvokeBeforeWebServiceCall();
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                string key = wsUtils.GetRemoteKey(property, wsUtils.EncryptionKey, encryptionEncoding);
                var isExtendedSoapMessage = SupportExtendedSoapMessages(webServiceUrl);
                if (isExtendedSoapMessage)
                {
                    response = SendGetServerPropertyEx(GetServiceEndpoint(webServiceUrl), key, category, ref ret);
                }
                else
                {
                    var proxy = GetWebServiceProxy(webServiceUrl, GetWebProxy(), enableSoapExtension);
                    // The proxy route wraps the soap extension flag, the key and the category in
                    // one request object. The reply carries the value and the result text
                    // separately.
                    QlmAspService.GetServerPropertyExRequest req = new QlmAspService.GetServerPropertyExRequest(QlmWebServiceUtils.soapExtension, key, category);
                    QlmAspService.GetServerPropertyExResponse rsp = proxy.GetServerPropertyExAsync(req).Result;
                    ret = rsp.value;
                    response = rsp.result;
                }
            }
            catch (Exception e)
            {
                response = QlmHelpers.GetWebServiceErrorMessage(ErrorContextProvider.GetContext(), e, webServiceUrl);
            }
            return ret;
        }

        /// <summary>
        /// Follows exactly the same steps as the four-argument GetServerProperty, with the same
        /// inputs, outputs and error handling.
        /// </summary>
        public string GetServerPropertyEx(string webServiceUrl, string category, string property, out string response)
        {
            var ret = string.Empty;
            response = string.Empty;

            InvokeBeforeWebServiceCall();
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                string key = wsUtils.GetRemoteKey(property, wsUtils.EncryptionKey, encryptionEncoding);
                var isExtendedSoapMessage = SupportExtendedSoapMessages(webServiceUrl);
                if (isExtendedSoapMessage)
                {
                    response = SendGetServerPropertyEx(GetServiceEndpoint(webServiceUrl), key, category, ref ret);
                }
                else
                {
                    var proxy = GetWebServiceProxy(webServiceUrl, GetWebProxy(), enableSoapExtension);
                    QlmAspService.GetServerPropertyExRequest req = new QlmAspService.GetServerPropertyExRequest(QlmWebServiceUtils.soapExtension, key, category);
                    QlmAspService.GetServerPropertyExResponse rsp = proxy.GetServerPropertyExAsync(req).Result;
                    ret = rsp.value;
                    response = rsp.result;
                }
            }
            catch (Exception e)
            {
                response = QlmHelpers.GetWebServiceErrorMessage(ErrorContextProvider.GetContext(), e, webServiceUrl);
            }

            return ret;
        }
      
        /// <summary>
        /// Downloads server properties into dataSet, which is both sent to the server and replaced
        /// by the returned data set. Errors are reported only through response.
        /// </summary>
        public void GetServerProperties(string webServiceUrl, string filter, ref string dataSet, out string response)
        {

            response = string.Empty;

            InvokeBeforeWebServiceCall();
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                // A non-empty filter is wrapped in an element, so "Name='x'" becomes
                // "<Filter>Name='x'</Filter>". A null or empty filter is passed on unchanged.
                if (string.IsNullOrEmpty(filter) == false)
                    filter = string.Format("<Filter>{0}</Filter>", filter);

                // This call encrypts with PropertiesEncryptionKey rather than EncryptionKey, so
                // the filter needs the matching key on the server side.
                string key = wsUtils.GetRemoteKey(filter, wsUtils.PropertiesEncryptionKey, encryptionEncoding);
                var isExtendedSoapMessage = SupportExtendedSoapMessages(webServiceUrl);
                if (isExtendedSoapMessage)
                {
                    response = SendDownloadServerProperties(GetServiceEndpoint(webServiceUrl), key, ref dataSet);
                }
                else
                {
                    var proxy = GetWebServiceProxy(webServiceUrl, GetWebProxy(), enableSoapExtension);

                    QlmAspService.DownloadServerPropertiesRequest req = new QlmAspService.DownloadServerPropertiesRequest(QlmWebServiceUtils.soapExtension, key, dataSet);
                    QlmAspService.DownloadServerPropertiesResponse rsp = proxy.DownloadServerPropertiesAsync(req).Result;
                    response = rsp.result;
                    // In the proxy route the caller's dataSet is overwritten only after the call
                    // succeeds. If it throws, the value passed in is kept.
                    dataSet = rsp.dataSet;
                }
            }
            catch (Exception e)
            {
                response = QlmHelpers.GetWebServiceErrorMessage(ErrorContextProvider.GetContext(), e, webServiceUrl);
            }
            return;
        }


        #endregion
    }

    #endregion

}
