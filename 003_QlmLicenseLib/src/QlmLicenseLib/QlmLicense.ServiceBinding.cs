using System;
using System.ComponentModel;
using System.Net;
using System.Net.Security;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using QlmAspService;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Revoke the activation - business rule will not apply
        /// </summary>
        /// <param name="webServiceUrl">License server Web Service Url</param>
        /// <param name="activationKey">Activation Key that was used to activate a LicenseId</param>
        /// <param name="revoke">True, if the activation is to be revoked (not used), False otherwise</param>
        /// <param name="response">Empty string, if successful, error message if not</param>
        /// <returns>True if successful. False is not successful. Responses are in a human readable form english on failure.</returns>
        public bool RevokeLicense(string webServiceUrl, string activationKey, bool revoke, out string response)
        {
            string header;

            // The revoke flag picks which seat-count header the server receives: true frees a seat
            // (available), false marks it used.
            if (revoke)
            {
                header = "CHANGE_LICENCE_SEAT_COUNT_AVAILABLE";
            }
            else
            {
                header = "CHANGE_LICENCE_SEAT_COUNT_USED";
            }

            // Only the header string differs between the two cases; URL, key and response handling
            // are shared by the call below.
            return ActivationWebServiceUtils.ChangeActivationState(this, webServiceUrl, activationKey, header, out response);

        }

        /// <summary>
        /// Configures the binding for the web service.
        /// </summary>
        /// <param name="https">True for https mode, False for http mode</param>
        /// <returns>Web service binding</returns>
        public BasicHttpBinding ConfigBinding(bool https)
        {
            const long appServerTimeOut = 30 * 60 * 1000; //30 minutes
            BasicHttpBinding binding;

            if (https)
                binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
            else
                binding = new BasicHttpBinding(BasicHttpSecurityMode.None);

            binding.Name = ResourceStringLookup.GetString(50106);
            // Open and close are kept at one second so an unreachable server fails fast while long
            // calls still get the long send and receive timeout.
            binding.OpenTimeout = TimeSpan.FromSeconds(1); //1 second
            binding.CloseTimeout = TimeSpan.FromSeconds(1); //1 second
            long sendTimeout;

            // The send timeout is the larger of the configured value and the 30 minute floor, so a
            // smaller configured value never shortens it.
            bool sendTimeoutGreater = PingTargetReader.GetSendTimeout(this) > appServerTimeOut;
            if (sendTimeoutGreater) 
                sendTimeout = PingTargetReader.GetSendTimeout(this);
            else
                sendTimeout = appServerTimeOut;

            // The timeout is passed as milliseconds and cast to int; 30 minutes is 1,800,000 ms,
            // well inside int range, but a configured value above int.MaxValue (about 24.8 days)
            // would overflow the cast.
            binding.SendTimeout = new TimeSpan(0, 0, 0, 0, (int)sendTimeout);
            // Receive uses the same value as send, so a slow upload or download gets the same
            // allowance both ways.
            binding.ReceiveTimeout = new TimeSpan(0, 0, 0, 0, (int)sendTimeout);
            binding.BypassProxyOnLocal = false;
            // Buffer, message and quota sizes are raised to int.MaxValue so large product catalogs
            // are not rejected by the default message limits.
            binding.MaxBufferPoolSize = int.MaxValue;
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.TextEncoding = AppPathProvider.GetTextEncoding();
            binding.UseDefaultWebProxy = true;
            binding.AllowCookies = false;
            // Nesting depth stays at 32 while string and array lengths are unbounded.
            binding.ReaderQuotas.MaxDepth = 32;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            binding.ReaderQuotas.MaxBytesPerRead = 4096;
            binding.ReaderQuotas.MaxNameTableCharCount = 163840;

            // Transport mode was already chosen in the constructor; this also sets the client
            // credential type to None, so no client credential is sent over https.
            if (https)
            {
                binding.Security.Mode = BasicHttpSecurityMode.Transport;
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            }

            return binding;
        }

        /// <summary>
        /// Configures the contract for the web service
        /// </summary>
        /// <returns>web service contract</returns>
        public static ContractDescription ConfigContractDescription()
        {
            ContractDescription contractDescription;
            Type service = typeof(QlmAspService.QlmServiceSoap);
            contractDescription = ContractDescription.GetContract(service);
            return contractDescription;
        }

        /// <summary>
        /// Wrapper to manage calls the the web service
        /// </summary>
        /// <param name="webServiceUrl">License server Web Service Url</param>
        /// <param name="headerValue">Value passed on to the service client factory</param>
        /// <returns>An initialized Web Service</returns>
        internal QlmService CreateService(string webServiceUrl, string headerValue)
        {
            return ServiceClientFactory.Create(this, webServiceUrl, headerValue, enableSoapExtension);
        }

        /// <summary>
        /// Wrapper to manage calls the the web service
        /// </summary>
        /// <param name="webServiceUrl">License server Web Service Url</param>
        /// <param name="headerValue">Value passed on by the caller</param>
        /// <param name="soapExtension">soap extension object</param>
        /// <returns>An initialized Web Service</returns>
        internal QlmService CreateServiceWithOptions(string webServiceUrl, string headerValue, bool soapExtension)
        {
            EndpointAddress epAddress;
            string normalizedURI;
            bool isHTTPSUri;
            QlmService ifc;

            normalizedURI = ServiceEndpointResolver.Resolve(this, webServiceUrl);

            epAddress = RemoteAddressBuilder.Create(normalizedURI);

            //determine the URI scheme
            isHTTPSUri = StringComparer.AreEqual(ServerUrlResolver.GetScheme(normalizedURI), ResourceStringLookup.GetString(49945));

            ifc = new QlmService(ConfigBinding(isHTTPSUri), epAddress);
            // The contract is replaced with the one built from QlmServiceSoap so the channel uses
            // that interface's operations.
            ifc.Endpoint.Contract = ConfigContractDescription();

            wsUtils.ConfigureSoapExtension(ifc, BindingFactory.GetHeaderValue(this), soapExtension);

            // The simulated failure is thrown only after the client is fully built, so callers see
            // it as a connection error from this method.
            if (simulateNoConnectivity)
            {
                throw ErrorFactory2.Create("Simulated No Connectivity");
            }

            return ifc;
        }

        /// <summary>
        /// Ping the web service.
        /// Function is used to test the availability of the web service.
        /// </summary>
        /// <param name="webServiceUrl">License server Web Service Url</param>
        /// <param name="response">Empty string, if successful, error message if not</param>
        /// <param name="serverDate">server valid utc date, set to minimum DateTime value on error</param>
        /// <returns>True if successful. False is not successful. Responses are in a human readable form english on failure.</returns>
        public bool Ping(string webServiceUrl, out string response, out DateTime serverDate)
        {
            bool retValue;
            string license;
            bool ret;
            QlmService ifc;
            ILicenseInfo licInfo;

            retValue = false;

            // serverDate and response are set before any early return so the out parameters are
            // always assigned, with MinValue meaning no server date.
            serverDate = DateTime.MinValue;

            response = string.Empty;

            // Session state is reset first so results from an earlier call do not leak into this
            // one.
            ServiceSessionReset.Reset(this);

            // When the operation check is enabled and fails, the method returns false with that
            // failure message and never contacts the server.
            if (IsOperationCheckEnabled)
            {
                if (!TryFlexnetOperationStart(out response))
                {
                    return false;
                }
            }

            try
            {
                // https addresses go through ProcessForHTTPS instead of the SOAP client; both
                // paths leave the raw server reply in response.
                if (ServiceAvailabilityChecker.IsHttps(this, webServiceUrl))
                {
                    response = ProcessForHTTPS(ServiceEndpointResolver.Resolve(this, webServiceUrl));
                }
                else
                {
                    ifc = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.GetHeaderValue(this), enableSoapExtension);
                    response = ifc.PingAsync(QlmWebServiceUtils.soapExtension).Result.results;
                }
            }
            catch (WebException e)
            {
                // A WebException does not return here: the built error text is passed to the
                // parser below, which decides the result.
                response = ErrorResponseBuilder.Build(this, ErrorContextProvider.GetContext(), e, webServiceUrl, true);
            }
            catch (Exception e)
            {
                // Any other exception returns false at once with a description of the exception.
                response = ExceptionDescriber.Describe(e);
                return false;
            }

            //read the license
            licInfo = LicenseInfoFactory.Create();
            license = string.Empty;
            // The result depends only on whether the reply parses; response is replaced by the
            // parsed license text, so the raw reply is not returned.
            ret = LicenseInfoParser.Parse(this, response, ref licInfo, ref license);

            serverDate = licInfo.KeyValidUtcDate;

            response = license;

            if (ret)
            {
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// Test Url web service.
        /// Function is used to test the availability of the web service.
        /// </summary>
        /// <param name="webServiceUrl">License server Web Service Url</param>
        /// <param name="response">Empty string, if successful, error message if not</param>
        /// <returns>True, if successful. False is not successful. Responses are in a human readable form english on failure.</returns>
        public bool TestUrl(string webServiceUrl, out string response)
        {
            bool retValue = false;
            QlmService ifc;
            response = string.Empty;

            try
            {
                if (ServiceAvailabilityChecker.IsHttps(this, webServiceUrl))
                {
                    response = TestUrlForHTTPS(ServiceEndpointResolver.Resolve(this, webServiceUrl));
                    // For https, success means a non-empty reply; no exception is not enough on
                    // its own.
                    return !StringChecks.IsNullOrEmpty(response);
                }

                ifc = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.GetHeaderValue(this), enableSoapExtension);
                // Over http any reply without an exception counts as success, whatever its
                // content.
                response = ifc.PingAsync().Result;
            }
            catch (WebException e)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), e, webServiceUrl);
                return false;
            }
            catch (Exception e)
            {
                response = ExceptionDescriber.Describe(e);
                return false;
            }

            retValue = true;

            return retValue;
        }

        /// <summary>
        /// Gets whether an operation is allowed via web service or not. The method is mainly used for testing purposes on the web services.
        /// </summary>
        /// <param name="webServiceUrl">webservice URL</param>
        /// <param name="operation">Webservice operation to check</param>
        /// <returns>true: Service is available via web service, false otherwise</returns>
        public bool IsOperationEnabled(string webServiceUrl, string operation)
        {
            string response = string.Empty;

            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                QlmService ifc;

                // The operation name is encrypted before sending; the server answers based on that
                // value.
                string dataToHash = ValueEncryptor.Encrypt(wsUtils, operation, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsHttps(this, webServiceUrl))
                {
                    response = ProcessForHTTPS(ServiceEndpointResolver.Resolve(this, webServiceUrl), dataToHash);
                }
                else
                {
                    ifc = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.GetHeaderValue(this), enableSoapExtension);
                    response = ifc.IsOperationEnabledAsync(QlmWebServiceUtils.soapExtension, dataToHash).Result.response;
                }
            }
            catch (WebException e)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), e, webServiceUrl);
            }

            string license = string.Empty;
            bool ret;
            ILicenseInfo licInfo = LicenseInfoFactory.Create();
            // A WebException's error text also reaches the parser, so a failed call returns false
            // only if that text does not parse.
            ret = LicenseInfoParser.Parse(this, response, ref licInfo, ref license);
            if (!ret)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Downloads the latest product data from the server. Call periodically to keep your data up to date.
        /// </summary>
        /// <param name="webServiceUrl">License server Web Service Url</param>
        /// <param name="serverDate">updated server valid utc date, set to minimum DateTime value on error</param>
        /// <param name="dataSet">updated product catalog dataset</param>
        /// <param name="response">Empty string, if successful, error message if not</param>
        public void DownloadProducts(string webServiceUrl,
                        ref DateTime serverDate,
                        ref string dataSet,
                        out string response)
        {
            string dataSetFromServer;
            QlmService ifc;
            QlmAspService.DownloadProductsRequest request;
            QlmAspService.DownloadProductsResponse result;

            response = string.Empty;

            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            dataSetFromServer = string.Empty;

            // serverDate is reset to MinValue before the call, so on failure the caller's previous
            // date is lost and MinValue is returned.
            serverDate = DateTime.MinValue;

            try
            {
                // The operation name is encrypted with a different key provider than the one
                // IsOperationEnabled uses.
                string dataToHash = ValueEncryptor.Encrypt(wsUtils, "DOWNLOAD_PRODUCTS", EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsHttps(this, webServiceUrl))
                {
                    response = ProcessForHTTPS(ServiceEndpointResolver.Resolve(this, webServiceUrl), dataToHash, ref serverDate, ref dataSetFromServer);
                }
                else
                {
                    ifc = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.GetHeaderValue(this), enableSoapExtension);

                    // The request carries MinValue as the date and an empty dataset.
                    request = new QlmAspService.DownloadProductsRequest(QlmWebServiceUtils.soapExtension, dataToHash, serverDate,
                        dataSetFromServer);

                    result = ifc.DownloadProductsAsync(request).Result;
                    response = result.result;
                    serverDate = result.lastProductUpdate;
                    dataSetFromServer = result.eDataSet;
                }
            }
            catch (WebException e)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), e, webServiceUrl);
            }

            // Decryption runs even after a failed call; with an empty payload it has nothing to
            // decrypt.
            try
            {
                string decryptResponse = string.Empty;
                PayloadDecryptor.Decrypt(wsUtils, dataSetFromServer, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding, ref dataSet, ref decryptResponse);
                // If decryption produced nothing, the raw server payload is stored, so dataSet may
                // hold data that was not decrypted.
                if (StringChecks.IsNullOrEmpty(dataSet))
                {
                    dataSet = dataSetFromServer;
                }
            }
            catch (WebException e)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), e, webServiceUrl);
            }
        }

        /// <summary>
        /// Upload changes in the desktop product catalog back to the server.
        /// </summary>
        /// <param name="webServiceUrl">License server Web Service Url</param>
        /// <param name="productsXml">updated product catalog Xml data</param>
        /// <param name="updatedUtcDate">updated utc date for dataset changes</param>
        /// <param name="response">Empty string, if successful, error message if not</param>
        /// <returns>True, if successful. False is not successful. Responses are in a human readable form english on failure.</returns>
        public bool UploadProducts(string webServiceUrl,
            string productsXml, DateTime updatedUtcDate, out string response)
        {
            // The true argument is passed through to the shared upload helper, which does all the
            // work and sets response.
            return QlmAspService.ActivationWebServiceUtils.UploadProducts(this, webServiceUrl, productsXml, updatedUtcDate, true, out response);
        }
    }
}
