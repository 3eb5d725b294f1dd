/*
 * Client-side calls to the license web service for organizations, saved queries, vendors and
 * product lookups. Each public method calls CheckCompatibility and CheckWebServiceUrl, encrypts
 * its input with wsUtils, then picks a route. When IsHost is false it uses the GetProxy client.
 * When IsHostedServices is true it uses a hosts proxy built from GetAzureAdToken and
 * enableSoapExtension. When IsHost is true but IsHostedServices is false, no request is sent and
 * the result variables keep their defaults. Download and get methods pass the returned XML to
 * HandleDataTableResponse to fill dataSet, while update and upload methods judge success with
 * HandleProductLicenseResponse.
 */
using System;
using System.Text;
using System.Net;
using System.Diagnostics;
using System.Data;
using QlmLicenseLib.QlmAspService;
using System.Web.Services.Protocols;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Adds no step of its own; the value goes straight to PayloadCodec.Decode and its result
        /// is returned unchanged.
        /// </summary>
        private string DecodePayload(string value)
        {
            return PayloadCodec.Decode(value);
        }

        /// <summary>
        /// The service may change lastUpdate through the ref argument, so the caller can hold it
        /// for the next call. Apart from GetOrganizations, the download methods here follow this
        /// same shape.
        /// </summary>
        public void DownloadOrganizations(string webServiceUrl, ref DateTime lastUpdate, ref string dataSet, out string response)
        {
            response = String.Empty;
            CheckCompatibility();
            CheckWebServiceUrl(webServiceUrl);
            string organizationsXml = String.Empty;
            try
            {
                // The request body is a fixed resource string rather than caller data; it is
                // encrypted with the shared key and encryptionEncoding like every other input.
                string encryptedInput = wsUtils.Encrypt(StringResources.GetString(84132), wsUtils.Key, this.encryptionEncoding);
                if (!IsHost(webServiceUrl))
                {
                    response = GetProxy(webServiceUrl).DownloadOrganizations(encryptedInput, ref lastUpdate, out organizationsXml);
                }
                else if (IsHostedServices(webServiceUrl))
                {
                    QlmService qlmService = GetHostsProxy(webServiceUrl, this.GetAzureAdToken(), this.enableSoapExtension);
                    // Replacing the caller's URL with the proxy's Url means that an exception
                    // raised from here on is reported against the address actually called.
                    webServiceUrl = qlmService.Url;
                    response = qlmService.DownloadOrganizations1(encryptedInput, ref lastUpdate, out organizationsXml);
                }
            }
            catch (WebException ex)
            {
                response = HandleWebException(new StackTrace(), ex, webServiceUrl);
            }
            catch (Exception ex)
            {
                response = HandleException(new StackTrace(), ex, webServiceUrl);
            }
            // The second output of HandleDataTableResponse is kept only in a local, so response
            // still holds the service reply or the error text. HandleDataTableResponse runs even
            // after a failure, with organizationsXml still empty.
            string response1 = string.Empty;
            HandleDataTableResponse(wsUtils, organizationsXml, wsUtils.Key, this.encryptionEncoding, out dataSet, out response1);
        }

        /// <summary>
        /// Takes a filter instead of a last-update date and sends it encrypted. Only WebException
        /// is caught here, so other exceptions reach the caller.
        /// </summary>
        public void GetOrganizations(string webServiceUrl, string filter, ref string dataSet, out string response)
        {
            response = String.Empty;
            this.CheckCompatibility();
            this.CheckWebServiceUrl(webServiceUrl);
            string organizationsXml = String.Empty;
            try
            {
                // The filter is what gets encrypted and sent, so its format is whatever the
                // service expects.
                string encryptedInput = wsUtils.Encrypt(filter, wsUtils.Key, encryptionEncoding);
                if (!this.IsHost(webServiceUrl))
                {
                    response = GetProxy(webServiceUrl).GetOrganizations(encryptedInput, out organizationsXml);
                }
                else if (this.IsHostedServices(webServiceUrl))
                {
                    QlmService hostsProxy = this.GetHostsProxy(webServiceUrl, this.GetAzureAdToken(), this.enableSoapExtension);
                    webServiceUrl = hostsProxy.Url;
                    response = hostsProxy.GetOrganizations(encryptedInput, out organizationsXml);
                }
            }
            catch (WebException ex)
            {
                response = this.HandleWebException(new StackTrace(), ex, webServiceUrl);
            }
            string response1 = string.Empty;
            HandleDataTableResponse(wsUtils, organizationsXml, wsUtils.Key, this.encryptionEncoding, out dataSet, out response1);
        }

        /// <summary>
        /// Updates the a customer's Organization ID using its domain as lookup filter.
        /// </summary>
        public bool UpdateCustomersOrganizationByDomain(string webServiceUrl, string organization, out string output)
        {
            // The raw service reply is collected in input and is only passed back to the caller
            // through HandleProductLicenseResponse's output.
            string input = String.Empty;
            bool result = false;
            this.CheckCompatibility();
            this.CheckWebServiceUrl(webServiceUrl);
            output = String.Empty;
            try
            {
                string encryptedInput = wsUtils.Encrypt(organization, wsUtils.Key, encryptionEncoding);
                if (!this.IsHost(webServiceUrl))
                {
                    input = this.GetProxy(webServiceUrl).UpdateCustomersOrganizationByDomain(encryptedInput);
                }
                else if (this.IsHostedServices(webServiceUrl))
                {
                    QlmService hostsProxy = this.GetHostsProxy(webServiceUrl, this.GetAzureAdToken(), this.enableSoapExtension);
                    webServiceUrl = hostsProxy.Url;
                    input = hostsProxy.UpdateCustomersOrganizationByDomain1(encryptedInput);
                }
                // The LicenseInfo is a scratch object that HandleProductLicenseResponse requires;
                // it is not returned. The method returns true only when that handler accepts the
                // reply.
                ILicenseInfo licenseInfo = new LicenseInfo();
                result = this.HandleProductLicenseResponse(input, ref licenseInfo, out output);
            }
            catch (WebException ex)
            {
                // After a web error, result stays false and output carries the text from
                // HandleWebException.
                output = this.HandleWebException(new StackTrace(), ex, webServiceUrl);
            }
            return result;
        }

        /// <summary>
        /// Updates a customer's organization by specifying the customer email as well as the organization they should be added to.
        /// </summary>
        public bool UpdateCustomerOrganization(string webServiceUrl, string organization, string customerEmail, out string output)
        {
            string input = String.Empty;
            bool result = false;
            this.CheckCompatibility();
            this.CheckWebServiceUrl(webServiceUrl);
            output = String.Empty;
            try
            {
                // Only the organization is encrypted; customerEmail is passed to both service
                // methods as given.
                string encryptedInput = wsUtils.Encrypt(organization, wsUtils.Key, this.encryptionEncoding);
                if (!this.IsHost(webServiceUrl))
                {
                    input = this.GetProxy(webServiceUrl).UpdateCustomerOrganization(encryptedInput, customerEmail);
                }
                else if (this.IsHostedServices(webServiceUrl))
                {
                    QlmService hostsProxy = this.GetHostsProxy(webServiceUrl, this.GetAzureAdToken(), this.enableSoapExtension);
                    webServiceUrl = hostsProxy.Url;
                    input = hostsProxy.UpdateCustomerOrganization1(encryptedInput, customerEmail);
                }
                ILicenseInfo licenseInfo = new LicenseInfo();
                result = this.HandleProductLicenseResponse(input, ref licenseInfo, out output);
            }
            catch (WebException ex)
            {
                output = this.HandleWebException(new StackTrace(), ex, webServiceUrl);
            }
            return result;
        }

        /// <summary>
        /// Updates the primary and secondary contacts for an organization.
        /// </summary>
        public bool UpdateOrganizationContacts(string webServiceUrl, string organization, int primaryContactID, int secondaryContactID, out string output)
        {
            string input = String.Empty;
            bool result = false;
            this.CheckCompatibility();
            this.CheckWebServiceUrl(webServiceUrl);
            output = String.Empty;
            try
            {
                // The organization is encrypted, but the two contact IDs travel as plain integers.
                string encryptedInput = wsUtils.Encrypt(organization, wsUtils.Key, this.encryptionEncoding);
                if (!this.IsHost(webServiceUrl))
                {
                    input = this.GetProxy(webServiceUrl).UpdateOrganizationContacts(encryptedInput, primaryContactID, secondaryContactID);
                }
                else if (this.IsHostedServices(webServiceUrl))
                {
                    QlmService hostsProxy = this.GetHostsProxy(webServiceUrl, this.GetAzureAdToken(), this.enableSoapExtension);
                    webServiceUrl = hostsProxy.Url;
                    input = hostsProxy.UpdateOrganizationContacts1(encryptedInput, primaryContactID, secondaryContactID);
                }
                ILicenseInfo licenseInfo = new LicenseInfo();
                result = this.HandleProductLicenseResponse(input, ref licenseInfo, out output);
            }
            catch (WebException ex)
            {
                output = this.HandleWebException(new StackTrace(), ex, webServiceUrl);
            }
            return result;
        }

        /// <summary>
        /// Unlike the update methods, the success check sits outside the try. It therefore also
        /// runs on the error text that HandleWebException produced.
        /// </summary>
        public bool UploadQueries(string webServiceUrl, string queriesXml, out string response)
        {
            string value = String.Empty;
            response = String.Empty;
            this.CheckCompatibility();
            this.CheckWebServiceUrl(webServiceUrl);
            try
            {
                // The whole queries XML is encrypted as one string before it is sent.
                string encryptedInput = this.wsUtils.Encrypt(queriesXml, this.wsUtils.Key, this.encryptionEncoding);
                if (!this.IsHost(webServiceUrl))
                {
                    response = this.GetProxy(webServiceUrl).UploadQueries(encryptedInput);
                }
                else if (this.IsHostedServices(webServiceUrl))
                {
                    QlmService hostsProxy = this.GetHostsProxy(webServiceUrl, this.GetAzureAdToken(), this.enableSoapExtension);
                    webServiceUrl = hostsProxy.Url;
                    response = hostsProxy.UploadQueries1(encryptedInput);
                }
            }
            catch (WebException ex)
            {
                response = this.HandleWebException(new StackTrace(), ex, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            // value receives the handler's message and is then dropped. The caller sees the raw
            // reply or error text in response and the handler's verdict as the return value.
            return this.HandleProductLicenseResponse(response, ref licenseInfo, out value);
        }

        public void DownloadQueries(string webServiceUrl, ref DateTime lastQueriesUpdate, ref string dataSet, out string response)
        {
            response = String.Empty;
            this.CheckCompatibility();
            this.CheckWebServiceUrl(webServiceUrl);
            // dataSet is cleared before the call, although HandleDataTableResponse assigns it
            // again at the end anyway.
            dataSet = String.Empty;
            string empty1 = string.Empty;
            try
            {
                string encryptedInput = wsUtils.Encrypt(StringResources.GetString(84982), wsUtils.Key, this.encryptionEncoding);
                if (!this.IsHost(webServiceUrl))
                {
                    response = this.GetProxy(webServiceUrl).DownloadQueries(encryptedInput, ref lastQueriesUpdate, out empty1);
                }
                else if (this.IsHostedServices(webServiceUrl))
                {
                    QlmService hostsProxy = this.GetHostsProxy(webServiceUrl, this.GetAzureAdToken(), this.enableSoapExtension);
                    webServiceUrl = hostsProxy.Url;
                    // This inner try retries the hosted call once, through an overload that takes
                    // no last-update date.
                    try
                    {
                        response = hostsProxy.DownloadQueries1(encryptedInput, ref lastQueriesUpdate, out empty1);
                    }
                    catch (SoapException ex)
                    {
                        // Only a SoapException with this exact HResult triggers DownloadQueries2.
                        // That overload sends no date, so lastQueriesUpdate is left unchanged. For
                        // any other HResult the exception is not rethrown and response stays
                        // empty.
                        if (ex.HResult == -2146233087)
                        {
                            response = hostsProxy.DownloadQueries2(encryptedInput, out empty1);
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                response = this.HandleWebException(new StackTrace(), ex, webServiceUrl);
            }
            // empty1 holds the queries XML from whichever call succeeded, or stays empty if none
            // did.
            HandleDataTableResponse(wsUtils, empty1, wsUtils.Key, encryptionEncoding, out dataSet, out string response1);
        }

        public void DownloadVendors(string webServiceUrl, ref DateTime lastVendorUpdate, ref string dataSet, out string response)
        {
            response = String.Empty;
            CheckCompatibility();
            CheckWebServiceUrl(webServiceUrl);
            string vendorsXml = String.Empty;
            try
            {
                // The request body is again a fixed resource string, and lastVendorUpdate is
                // exchanged by ref as in the other downloads.
                string encryptedInput = wsUtils.Encrypt(StringResources.GetString(84669), wsUtils.Key, this.encryptionEncoding);
                if (!IsHost(webServiceUrl))
                {
                    response = GetProxy(webServiceUrl).DownloadVendors(encryptedInput, ref lastVendorUpdate, out vendorsXml);
                }
                else if (IsHostedServices(webServiceUrl))
                {
                    QlmService qlmService = GetHostsProxy(webServiceUrl, GetAzureAdToken(), enableSoapExtension);
                    webServiceUrl = qlmService.Url;
                    response = qlmService.DownloadVendors1(encryptedInput, ref lastVendorUpdate, out vendorsXml);
                }
            }
            catch (WebException ex)
            {
                response = HandleWebException(new StackTrace(), ex, webServiceUrl);
            }
            HandleDataTableResponse(wsUtils, vendorsXml, wsUtils.Key, encryptionEncoding, out dataSet, out string response1);
        }

        /// <summary>
        /// All three outputs start at -1. A caller can take -1 to mean that no lookup result was
        /// filled in, for example after a web error or when no route applies.
        /// </summary>
        public void GetProductByVendorProductID(string webServiceUrl, string vendorProductID, out int productID, out int major, out int minor)
        {
            string version = null;
            CheckCompatibility();
            CheckWebServiceUrl(webServiceUrl);
            productID = -1;
            major = -1;
            minor = -1;
            string response = String.Empty;
            try
            {
                // This input is encrypted with Encoding.Unicode rather than encryptionEncoding.
                string encryptedInput = wsUtils.Encrypt(vendorProductID, wsUtils.Key, Encoding.Unicode);
                if (!IsHost(webServiceUrl))
                {
                    response = GetProxy(webServiceUrl).GetProductByVendorProductID(encryptedInput);
                    // In the GetProxy route the reply is one string that DecodeVersion splits into
                    // productID, major and minor. The decoded version string is discarded.
                    DecodeVersion(response, ref productID, ref major, ref minor, ref version);
                }
                else if (IsHostedServices(webServiceUrl))
                {
                    QlmService qlmService = GetHostsProxy(webServiceUrl, GetAzureAdToken(), enableSoapExtension);
                    webServiceUrl = qlmService.Url;
                    // The hosted route sends vendorProductID unencrypted and gets the ID and
                    // version numbers back directly. Its message text goes into response, which is
                    // not used afterwards.
                    productID = qlmService.GetProductByVendorProductID1(vendorProductID, out major, out minor, out response);
                }
            }
            catch (WebException)
            {
            }
        }

        public IQlmProductInfo GetProductInfo(string webServiceUrl, string productName, int productID, int major, int minor)
        {
            string message = String.Empty;
            CheckCompatibility();
            CheckWebServiceUrl(webServiceUrl);
            try
            {
                // The product name is encrypted with Encryptor.Key, not wsUtils.Key as in the
                // other methods of this file.
                string encryptedInput = wsUtils.Encrypt(productName, Encryptor.Key, encryptionEncoding);
                if (!IsHost(webServiceUrl))
                {
                    message = GetProxy(webServiceUrl).GetProductInfo(encryptedInput, productID, major, minor);
                }
                else if (IsHostedServices(webServiceUrl))
                {
                    QlmService qlmService = GetHostsProxy(webServiceUrl, GetAzureAdToken(), enableSoapExtension);
                    webServiceUrl = qlmService.Url;
                    message = qlmService.GetProductInfo1(encryptedInput, productID, major, minor);
                }
            }
            catch (WebException)
            {
            }
            LicenseInfo licenseInfo = new LicenseInfo();
            // The result is built from the request's own name, ID and version, and
            // HandleProductInfoResponse may then fill it further from the reply.
            IQlmProductInfo result = new QlmProductInfo(productName, productID, major, minor);
            // message serves as both input and output. The handler's own message replaces the
            // reply and is not returned, so the caller sees only the product info or null.
            if (HandleProductInfoResponse(message, ref result, out message))
            {
                return result;
            }
            return null;
        }
    }
}
