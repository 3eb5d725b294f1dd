using System;
using System.Net.Http;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using QlmLicenseLib.QlmWebService;
using CyreRen;
using CyreRen.Properties;
using System.Web;
using QlmAspService;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        /// <summary>
        /// Requests revocation of an activation key
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="activationKey"></param>
        /// <param name="revoke">true is revocation is requested, false is unrevocation is requested</param>
        /// <param name="response">Response is populated on error</param>
        /// <returns>true is request was successful, or false is error occurred</returns>
        public bool RevokeLicense(string webServiceUrl, string activationKey, bool revoke, out string response)
        {
            // Each direction maps to a different request name; DoSimpleRequest does the actual
            // call and fills response.
            string returnValVaribleName;

            if (revoke)
                returnValVaribleName = StringTable.Resolve(128186);
            else
                returnValVaribleName = StringTable.Resolve(128249);

            return DoSimpleRequest(webServiceUrl, activationKey, returnValVaribleName, out response);
        }

        /// <summary>
        /// Configures the <see cref="BasicHttpBinding"/> needed to communicate with a QLM NET web service
        /// </summary>
        /// <param name="https">true to use https protocol, false to use http protocol</param>
        /// <returns>A <see cref="BasicHttpBinding"/>configuration</returns>
        public BasicHttpBinding ConfigBinding(bool https)
        {
            long timeoutInMilliseconds;
            bool forceSet;
            BasicHttpBinding result;

            if (https)
                result = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
            else
                result = new BasicHttpBinding(BasicHttpSecurityMode.None);

            result.Name = StringTable.Resolve(128894);
            result.CloseTimeout = TimeSpan.FromMinutes(1);
            result.OpenTimeout = TimeSpan.FromMinutes(1);
            timeoutInMilliseconds = 1800000;
            // The send and receive timeout is never below 1800000 ms (30 minutes);
            // WebServiceTimeout only takes effect when larger, e.g. 3600000 gives 60 minutes while
            // 600000 still gives 30.
            forceSet = this.WebServiceTimeout > timeoutInMilliseconds;

            if (forceSet)
                timeoutInMilliseconds = this.WebServiceTimeout;

            // Set timeouts
            result.ReceiveTimeout = TimeSpan.FromMilliseconds(timeoutInMilliseconds);
            result.SendTimeout = TimeSpan.FromMilliseconds(timeoutInMilliseconds);
            result.AllowCookies = false;

            // Set some reasonable quotas
            result.MaxReceivedMessageSize = Int32.MaxValue;
            result.MaxBufferPoolSize = Int32.MaxValue;
            result.TextEncoding = Encoding.UTF8;
            result.UseDefaultWebProxy = true;
            result.BypassProxyOnLocal = false;
            // Only nesting depth and bytes per read are capped; message, string and array sizes
            // are all allowed up to Int32.MaxValue.
            result.ReaderQuotas.MaxDepth = 32;
            result.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            result.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            result.ReaderQuotas.MaxBytesPerRead = 4096;
            result.ReaderQuotas.MaxNameTableCharCount = 1024 * 160;

            // Transport security was already set by the constructor for https; here the client
            // credential type is also set to None, so no HTTP authentication is sent.
            if (https)
            {
                result.Security.Mode = BasicHttpSecurityMode.Transport;
                result.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            }

            return result;
        }

        /// <summary>
        /// Configures the <see cref="ContractDescription"/> needed to communicate with a QLM NET web service
        /// </summary>
        /// <returns>The contract description</returns>
        public static ContractDescription ConfigContractDescription()
        {
            ContractDescription contract;
            ContractDescription srvContractRes;

            // The contract is rebuilt from the QlmServiceSoap interface on every call; each client
            // receives its own description.
            contract = ContractDescription.GetContract(typeof(QlmServiceSoap));
            srvContractRes = contract;

            return srvContractRes;
        }

        /// <summary>
        /// Creates a <see cref="QlmService"/> referenced by url
        /// </summary>
        /// <param name="webServiceUrl">The web service url</param>
        /// <param name="token"></param>
        /// <returns>Returns a <see cref="QlmService"/> objects created with the url
        /// </returns>
        /// <exception cref="Exception"></exception>
        internal QlmService CreateServiceClient(string webServiceUrl, string token)
        {   
            // Uses this instance's enableSoapExtension setting; call CreateConfiguredServiceClient
            // directly to override it.
            return this.CreateConfiguredServiceClient(webServiceUrl, token, enableSoapExtension);
        }

        /// <summary>
        /// Creates a new instance of <see cref="QlmService"/> referenced by url
        /// </summary>
        /// <param name="webServiceUrl">The web service url</param>
        /// <param name="token"></param>
        /// <param name="enableSoapExtension"></param>
        /// <returns>A <see cref="QlmService"/> objects
        /// </returns>
        internal QlmService CreateConfiguredServiceClient(string webServiceUrl, string token, bool enableSoapExtension)
        {
            QlmService result;
            string serviceUrl;
            EndpointAddress epa;
            bool https;
            bool forceSimNoWSConnectivity;

            serviceUrl = EndpointResolver.GetServiceUrl(this, webServiceUrl);
            epa = new EndpointAddress(serviceUrl);
            // The scheme test is case-insensitive because of ToLower, so upper-case schemes still
            // select transport security.
            https = serviceUrl.ToLower().StartsWith(StringTable.Resolve(128562));
            // The binding is chosen from the resolved service url, not the url passed in, so the
            // security mode matches the address actually called.
            result = new QlmService(ConfigBinding(https), epa);
            result.Endpoint.Contract = ConfigContractDescription();

            this.wsUtils.ConfigureWebService(result, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

            // When simulateNoConnectivity is set, the client is fully built and configured and
            // then discarded by throwing a WebException, so callers go down their usual
            // network-failure path.
            forceSimNoWSConnectivity = simulateNoConnectivity;

            if (forceSimNoWSConnectivity)
                throw new WebException(StringTable.Resolve(128601));

            return result;
        }
        
        /// <summary>
        /// Pings the server and retrieves its time
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="response">Response is populated on error</param>
        /// <param name="serverDate"></param>
        /// <returns>true is request was successful, or false is error occurred</returns>
        public bool Ping(string webServiceUrl, out string response, out DateTime serverDate)
        {
            bool result;
            bool noReqJustOrgInfo;
            QlmService ws;
            bool success;
            ILicenseInfo webResponseInfo;
            string token;

            result = false;
            response = String.Empty;
            serverDate = DateTime.MinValue;
            ServiceInitializer.Initialize(this);
            noReqJustOrgInfo = this.RequestOnlyOrganizationInfo();

            if (noReqJustOrgInfo)
            {
                // When only organization info is requested, the ping goes ahead only if an
                // activation entry can be read; otherwise response carries whatever
                // TryReadActivationEntry produced and false is returned.
                noReqJustOrgInfo = !this.TryReadActivationEntry(out response);

                if (noReqJustOrgInfo)
                    return false;
            }

            try
            {
                // CheckConnection chooses the transport: true sends the ping over plain HTTP to
                // the resolved service url, false goes through the SOAP client.
                noReqJustOrgInfo = ConnectionChecker.CheckConnection(this, webServiceUrl);

                if (noReqJustOrgInfo)
                {
                    response = this.PingHttp(EndpointResolver.GetServiceUrl(this, webServiceUrl));
                }
                else
                {
                    ws = this.CreateConfiguredServiceClient(webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    response = this.PortGetErrorFromResponse(ws.Ping(QlmWebServiceUtils.soapExtension)).results;
                }
            }
            catch (WebException e)
            {
                // A WebException does not end the method; the handled error text becomes the
                // response and is still passed to DeserializeObject below, so the outcome is
                // decided there.
                response = this.HandleWebException(ErrorContextProvider.GetErrorContext(), e, webServiceUrl, true);
            }
            catch (Exception e)
            {
                // Any other exception returns false at once, leaving serverDate at
                // DateTime.MinValue and response holding the serialized exception.
                response = this.SerializeException(e);
                return false;
            }

            webResponseInfo = new QlmLicenseInfo();
            token = String.Empty;
            success = this.DeserializeObject(response, ref webResponseInfo, ref token);

            if (success)
                result = true;

            // serverDate is read from webResponseInfo even when deserialization failed, so callers
            // should check the return value before trusting it.
            serverDate = this.ConvertNormalizedUtcToDateTime(webResponseInfo);
            // On return, response holds the token filled in by DeserializeObject rather than the
            // raw server reply.
            response = token;

            return result;
        }
        
        /// <summary>
        /// Determines if the web service url points to a valid QLM web service
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="response">Response is populated on error</param>
        /// <returns>true is webServiceUrl points to a valid QLM NET web service, or false otherwise</returns>
        public bool TestUrl(string webServiceUrl, out string response)
        {
            QlmService webService;
            bool result;

            result = false;
            response = String.Empty;

            try
            {
                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    response = this.TestUrlHttp(EndpointResolver.GetServiceUrl(this, webServiceUrl));
                    // Over HTTP an empty or null reply counts as failure; over SOAP any Ping that
                    // returns without throwing counts as success.
                    result = !String.IsNullOrEmpty(response);
                }
                else
                {
                    webService = this.CreateConfiguredServiceClient(webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    response = PortGetErrorFromStableResponse(webService.Ping(QlmWebServiceUtils.soapExtension));
                    result = true;
                }
            }
            catch (WebException e)
            {
                // A WebException leaves result false and response holds the handled error text.
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
            }
            catch (Exception e)
            {
                response = SerializeException(e);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Determines if a specific operation is enabled on QlmNetwork server
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="operation"></param>
        /// <returns>True if the operation is enabled, or false otherwise</returns>
        public bool IsOperationEnabled(string webServiceUrl, string operation)
        {
            string response;
            QlmService webService;
            string errMessage;
            ILicenseInfo webResponseInfo;

            response = String.Empty;

            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                // The operation name is encrypted before sending, for both the HTTP and the SOAP
                // path.
                string operationToken = InstanceHolder381.Encrypt(this.wsUtils, operation, InstanceHolder380.GetEncoding(this.wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    response = this.IsOperationEnabledHttp(EndpointResolver.GetServiceUrl(this, webServiceUrl), operationToken);
                }
                else
                {
                    webService = this.CreateConfiguredServiceClient(webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);

                    response = this.PortGetErrorFromResponse(webService.IsOperationEnabled(QlmWebServiceUtils.soapExtension, operationToken)).response;
                }
            }
            catch (WebException e)
            {
                // Only WebException is caught here; any other exception propagates to the caller.
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
            }

            errMessage = String.Empty;
            webResponseInfo = new QlmLicenseInfo();

            // The operation counts as enabled only when the reply, or the handled error text,
            // deserializes successfully.
            if (this.DeserializeObject(response, ref webResponseInfo, ref errMessage))
                return true;

            return false;
        }
        
        /// <summary>
        /// Downloads a QLM NET product data set from the QLM NET web service
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="serverDate">RemoteService clock time</param>
        /// <param name="dataSet">Optional dataset. Provided by the server if not specified</param>
        /// <param name="response">Response is populated on error</param>
        public void DownloadProducts(string webServiceUrl, ref DateTime serverDate, ref string dataSet, out string response)
        {
            string eDataSet;
            QlmService webService;
            DownloadProductsRequest req;
            DownloadProductsResponse res;
            bool dataSetIsEmpty;

            response = String.Empty;
            // serverDate is reset to DateTime.MinValue before the request, so the value the caller
            // passes in is never sent.
            serverDate = DateTime.MinValue;

            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            eDataSet = String.Empty;

            try
            {
                // The marker is encrypted with the developer id, the same key later used to
                // decrypt the returned data set.
                string useOnlyIfChangedMarker = InstanceHolder381.Encrypt(this.wsUtils, StringTable.Resolve(128727), this.wsUtils.GetDevId(), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    response = this.DownloadProductsHttp(EndpointResolver.GetServiceUrl(this, webServiceUrl), useOnlyIfChangedMarker, ref serverDate, ref eDataSet);
                }
                else
                {
                    webService = this.CreateConfiguredServiceClient(webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    req = new DownloadProductsRequest(QlmWebServiceUtils.soapExtension, useOnlyIfChangedMarker, serverDate, eDataSet);
                    res = this.PortGetErrorFromResponse(webService.DownloadProducts(req));
                    response = res.result;
                    serverDate = res.lastProductUpdate;
                    eDataSet = res.eDataSet;
                }
            }
            catch (WebException e)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
            }

            // Decryption runs even after a failed request; eDataSet then stays empty, and dataSet
            // becomes empty as well.
            try
            {
                string devId = String.Empty;
                this.wsUtils.DecryptToken(eDataSet, this.wsUtils.GetDevId(), encryptionEncoding, out dataSet, out devId);
                dataSetIsEmpty = String.IsNullOrEmpty(dataSet);

                // When decryption yields nothing, the raw eDataSet is returned unchanged as the
                // data set.
                if (dataSetIsEmpty)
                    dataSet = eDataSet;
            }
            catch (WebException e)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
            }
        }
        
        /// <summary>
        /// Submits a product xml file to the QLM NET web service
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="productsXml"></param>
        /// <param name="updatedUtcDate"></param>
        /// <param name="response">Response is populated on error</param>
        /// <returns>True if product information was updated, false otherwise</returns>
        public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, out string response)
        {
            // This overload always passes true for the extra flag of the full UploadProducts
            // overload.
            return this.UploadProducts(webServiceUrl, productsXml, updatedUtcDate, true, out response);
        }
    }
}
