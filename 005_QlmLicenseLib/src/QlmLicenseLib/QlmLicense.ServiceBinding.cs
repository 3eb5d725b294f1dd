/*
 * Sets up the WCF binding and client for a remote license web service and runs several calls
 * against it. ConfigBinding and ConfigContractDescription supply the binding and contract that
 * CreateServiceWithOptions joins to a resolved endpoint address. Ping, TestUrl, IsOperationEnabled
 * and DownloadProducts each ask ServiceAvailabilityChecker.sap whether to use a plain HTTP request
 * or the SOAP client from ServiceClientFactory.sax. Ping and IsOperationEnabled then pass the
 * reply to LicenseResponseParser.scx. The methods share the instance fields wsUtils,
 * encryptionEncoding and enableSoapExtension. Ping, IsOperationEnabled and DownloadProducts call
 * LicenseSessionStarter.sal before any request.
 */
using System;
using System.Text;

namespace QlmLicenseLib
{
	#region using directives
    using System.Web;
	using System.ComponentModel;
	using System.Security.Cryptography.X509Certificates;
	using System.Security.Cryptography.Xml;
    using System.ServiceModel;
	using QlmLicenseLib.QlmWebService;
    using System.ServiceModel.Description;
    using System.Net;
	#endregion

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Methods

        /// <summary>
        /// The revoke flag only picks which of two request-type strings is sent, and
        /// RequestTokenBase does all the work, so both the result and response come straight from
        /// it.
        /// </summary>
        public bool RevokeLicense(string webServiceUrl, string activationKey, bool revoke, out string response)
        {
            string requestType = (revoke ? StringResourceLookup.kol(94424) : StringResourceLookup.kol(94461));
            return RequestTokenBase(webServiceUrl, activationKey, requestType, out response);
        }

        /// <summary>
        /// Builds a new binding on each call, so changing it here affects every client built
        /// afterwards.
        /// </summary>
        public System.ServiceModel.BasicHttpBinding ConfigBinding(bool https)
        {
            BasicHttpBinding http = new BasicHttpBinding(https ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
            http.Name = StringResourceLookup.kol(94335);
            http.CloseTimeout = TimeSpan.FromMinutes(1);
            // 2147483647 equals int.MaxValue, so received message size and the buffer pool are not
            // limited below that.
            http.MaxReceivedMessageSize = 2147483647;
            http.ReceiveTimeout = TimeSpan.FromMinutes(1);
            // The open and send timeout is never below 1800000 in the units TimeoutConverter.wdz
            // takes. If ServerIdResolver.wdx returns 2000000, that larger value is used. If it
            // returns 60000, 1800000 stays.
            long timeout = 1800000;
            if (ServerIdResolver.wdx(this) > timeout)
            {
                timeout = ServerIdResolver.wdx(this);
            }
            http.OpenTimeout = TimeoutConverter.wdz(timeout);
            http.TextEncoding = Encoding.UTF8;
            http.ReaderQuotas.MaxBytesPerRead = 4096;
            http.ReaderQuotas.MaxDepth = 32;
            // A string element longer than 163840 characters in a reply breaks WCF's reader quota
            // and fails deserialization, even though the overall message size allows far more.
            http.ReaderQuotas.MaxStringContentLength = 163840;
            http.ReaderQuotas.MaxArrayLength = int.MaxValue;
            http.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
            http.AllowCookies = false;
            http.SendTimeout = TimeoutConverter.wdz(timeout);
            http.UseDefaultWebProxy = true;
            http.BypassProxyOnLocal = false;
            http.MaxBufferPoolSize = 2147483647;
            // The constructor already chose Transport mode for https. This block also sets no
            // client credential type, so no HTTP authentication is sent.
            if (https)
            {
                http.Security.Mode = BasicHttpSecurityMode.Transport;
                http.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            }

            return http;
        }

        /// <summary>
        /// Static and stateless: the contract is rebuilt by reflection from the QlmServiceSoap
        /// interface on every call.
        /// </summary>
        public static ContractDescription ConfigContractDescription()
        {
            ContractDescription contractDesc = null;
            Type type = typeof(QlmAspService.QlmServiceSoap);
            contractDesc = ContractDescription.GetContract(type);
            return contractDesc;
        }

        /// <summary>
        /// Passes the instance field enableSoapExtension, so callers cannot choose the extension
        /// setting here.
        /// </summary>
        internal QlmLicenseLib.QlmWebService.QlmService CreateService(string webServiceUrl, string username)
        {
            return ServiceClientFactory.sax(this, webServiceUrl, username, enableSoapExtension);
        }

        internal QlmLicenseLib.QlmWebService.QlmService CreateServiceWithOptions(string webServiceUrl, string username, bool enableSoapExtensionServices)
        {
            string serviceUrl = ServiceEndpointResolver.sar(this, webServiceUrl);
            EndpointAddress address = new EndpointAddress(serviceUrl);
            // The https flag comes from SingletonHolder210.nol, which compares the converted
            // resolved URL with a resource string. It decides only the binding's security mode.
            bool https = SingletonHolder210.nol(ByteConverter.mli(serviceUrl), StringResourceLookup.kol(85501));
            QlmLicenseLib.QlmWebService.QlmService brilaNor = new QlmLicenseLib.QlmWebService.QlmService(ConfigBinding(https), address);
            // Replaces the contract on the endpoint with the one from ConfigContractDescription.
            brilaNor.Endpoint.Contract = ConfigContractDescription();
            wsUtils.ConfigureService(brilaNor, ServiceConfigProvider.sav(this), enableSoapExtensionServices);
            // This check runs after the client is fully built and configured, so simulated loss of
            // connectivity shows up as an exception from this method.
            if (simulateNoConnectivity)
            {
                throw ExceptionFactory4.wfv(StringResourceLookup.kol(85421));
            }
            return brilaNor;
        }

        public bool Ping(string webServiceUrl, out string response, out DateTime serverDate)
        {
            bool _success = false;
            response = String.Empty;
            serverDate = DateTime.MinValue;
            LicenseSessionStarter.sal(this);

            // If the external process fails, Ping returns false with the response it set. If it
            // succeeds, the standard ping still runs and overwrites that response.
            if (DetectExternalLicenseProcess())
            {
                bool processSuccess = ExternalLicenseProcess(ref response);
                if (processSuccess == false)
                {
                    return false;
                }
            }

            //standard Ping - soap or http
            try
            {
                bool useHttp = ServiceAvailabilityChecker.sap(this, webServiceUrl);
                if (useHttp)
                {
                    response = GetWebRequest(ServiceEndpointResolver.sar(this, webServiceUrl));
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService svc = ServiceClientFactory.sax(this, webServiceUrl, ServiceConfigProvider.sav(this), enableSoapExtension);
                    response = svc.Ping(QlmWebServiceUtils.soapExtension).results; 
                }
            }
            catch (WebException ex)
            {
                response = ExceptionFailMsg(ErrorContextProvider.scz(), ex, webServiceUrl, true); 
            }
            catch (Exception ex)
            {
                response = ExceptionMessageFormatter.mdm(ex);
                return false;
            }

            // serverDate is read from licenseInfo even when parsing fails. The caller receives the
            // serialized XML from the parser, not the raw reply.
            ILicenseInfo licenseInfo = LicenseInfoFactory.qmt();
            string xmlDataSerialized = String.Empty;
            bool deserialized = LicenseResponseParser.scx(this, response, ref licenseInfo, ref xmlDataSerialized);
            serverDate = GetLicenseDateFromQuery(licenseInfo);
            response = xmlDataSerialized;
            if (deserialized)
            {
                _success = true;
            }

            return _success;
        }

        /// <summary>
        /// Unlike Ping, this starts no session and parses nothing. Any exception yields false with
        /// an error message in response.
        /// </summary>
        public bool TestUrl(string webServiceUrl, out string response)
        {
            bool success = false;
            response = String.Empty;
            try
            {
                bool useHttp = ServiceAvailabilityChecker.sap(this, webServiceUrl);
                if (useHttp)
                {
                    response = GetWebRequest(ServiceEndpointResolver.sar(this, webServiceUrl));
                    return !String.IsNullOrEmpty(response);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService svc = ServiceClientFactory.sax(this, webServiceUrl, ServiceConfigProvider.sav(this), enableSoapExtension);
                    // On the SOAP path, as over HTTP, any non-empty reply counts as success.
                    response = ResponseMessageParser.sez(svc.TestUrl());
                    success = !String.IsNullOrEmpty(response);
                }
            }
            catch (WebException ex)
            {
                response = ErrorMessageBuilder.sdb(this, ErrorContextProvider.scz(), ex, webServiceUrl);
            }
            catch (Exception ex)
            {
                response = ExceptionMessageFormatter.mdm(ex);
                return false;
            }
            return success;
        }

        public bool IsOperationEnabled(string webServiceUrl, string operation)
        {
            string response = String.Empty;
            LicenseSessionStarter.sal(this);
            ServiceUrlBinder.san(this, webServiceUrl);

            try
            {
                // The operation name is encrypted with the computer key before it is sent on
                // either path.
                string myOperation = ActivationKeyEncryptor.qul(wsUtils, operation, ComputerKeyProvider.quj(wsUtils), encryptionEncoding);
                bool useHttp = ServiceAvailabilityChecker.sap(this, webServiceUrl);
                if (useHttp)
                {
                    response = GetWebRequest(ServiceEndpointResolver.sar(this, webServiceUrl), myOperation);
                }
                else
                {
                    QlmService svc;
                    svc = ServiceClientFactory.sax(this, webServiceUrl, ServiceConfigProvider.sav(this), enableSoapExtension);
                    response = svc.IsOperationEnabled(QlmWebServiceUtils.soapExtension, myOperation).response;
                }
            }
            catch (WebException ex)
            {
                response = ErrorMessageBuilder.sdb(this, ErrorContextProvider.scz(), ex, webServiceUrl);
            }
            ILicenseInfo licenseInfo = LicenseInfoFactory.qmt();
            string xmlData = String.Empty;
            bool opEnabled = LicenseResponseParser.scx(this, response, ref licenseInfo, ref xmlData);
            return opEnabled;
        }

        public void DownloadProducts(string webServiceUrl, ref DateTime serverDate, ref String dataSet, out String response)
        {
            string xOutputXml = String.Empty;
            QlmLicenseLib.QlmWebService.QlmService svc;
            QlmAspService.DownloadProductsRequest rq;
            QlmAspService.DownloadProductsResponse rs;
            String cdata = String.Empty;
            response = String.Empty;
            LicenseSessionStarter.sal(this);
            ServiceUrlBinder.san(this, webServiceUrl);
            // The incoming serverDate is discarded. The SOAP request is always sent with
            // DateTime.MinValue, and only the reply sets the date.
            serverDate = DateTime.MinValue;
            try
            {
                // The payload is a fixed resource string encrypted with the key from
                // KeyEncodingProvider.sdd. The same key decrypts the returned data set below.
                cdata = ActivationKeyEncryptor.qul(wsUtils, StringResourceLookup.kol(85233), KeyEncodingProvider.sdd(wsUtils), encryptionEncoding);
                bool useHttp = ServiceAvailabilityChecker.sap(this, webServiceUrl);
                if (useHttp)
                {
                    response = GetWebRequest(ServiceEndpointResolver.sar(this, webServiceUrl), cdata, ref serverDate, out xOutputXml);
                }
                else
                {
                    svc = ServiceClientFactory.sax(this, webServiceUrl, ServiceConfigProvider.sav(this), enableSoapExtension);
                    rq = new QlmAspService.DownloadProductsRequest(QlmWebServiceUtils.soapExtension, cdata, serverDate, xOutputXml);

                    rs = svc.DownloadProducts(rq);
                    response = rs.result;
                    serverDate = rs.lastProductUpdate;
                    xOutputXml = rs.eDataSet;
                }
            }
            catch (WebException ex)
            {
                response = ErrorMessageBuilder.sdb(this, ErrorContextProvider.scz(), ex, webServiceUrl);
            }
            // The second stage runs even after a failed request. In that case xOutputXml is still
            // empty, so the fallback can only supply an empty string. Exceptions other than
            // WebException propagate.
            try
            {
                String encryptedDataSetErrorReqIgnore = String.Empty;
                WebServiceCaller.whd(wsUtils, xOutputXml, KeyEncodingProvider.sdd(wsUtils), encryptionEncoding, out dataSet, out encryptedDataSetErrorReqIgnore);
                // When decryption yields nothing, the raw returned XML is passed through
                // unchanged.
                if (String.IsNullOrEmpty(dataSet))
                {
                    dataSet = xOutputXml;
                }
                
            }
            catch (WebException ex)
            {
                response = ErrorMessageBuilder.sdb(this, ErrorContextProvider.scz(), ex, webServiceUrl);   
            }

        }

        /// <summary>
        /// Passes true as UploadProductsEx's fourth argument, so this overload cannot turn that
        /// option off.
        /// </summary>
        public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, out String response)
        {
            return UploadProductsEx(webServiceUrl, productsXml, updatedUtcDate, true, out response);
        }
        #endregion
    }
}
