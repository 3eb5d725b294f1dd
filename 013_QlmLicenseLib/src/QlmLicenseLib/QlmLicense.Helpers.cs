/*
 * Connects a QlmLicense instance to the license protection service and wraps its calls for
 * revocation, connectivity checks, operation queries and product download and upload. Each request
 * goes either through a REST helper or through a WCF SOAP client, chosen per URL by
 * QlmWebServices.UseRestApi. The SOAP client is built by CreateServiceWithCredentials from
 * ConfigBinding and ConfigContractDescription. Most methods call Requirements first, and several
 * also call QlmWebServices.ValidateUrl, before any network work. Arguments are encrypted with
 * wsUtils under the admin signature and encryptionEncoding, and replies are unpacked by
 * webexception.deserialize or wsUtils.decryptAndDecode.
 */
using QlmLicenseLib.QlmWebService;
using System;
using System.Linq;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ComponentModel;
using QlmLicenseLib.QlmAspService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Revocation is a 2-phases process. First, a Revocation is requested to the License Protection Service. 
        /// This first step will record a RequestDate and the License is simply disabled. The CustomerSupport
        /// must approved and a time window is given to the User to request an immediate revocation of the license. 
        /// This second step will cause the license to be permanently revoked.
        /// </summary>
        /// <param name="webServiceUrl">
        /// URL of the commerce gateway web service.
        /// This could be the EndPoint specified in the Visual Studio eStore project
        /// WS Documentation tab. I.e.: http://127.0.0.1/publicapi1200/QlmWebService/QlmService.asmx
        /// </param>
        /// <param name="activationKey">The activation key</param>
        /// <param name="revoke">If true, requests the immediate revocation of the key</param>
        /// <param name="response">
        /// Upon successful completion, this method returns 
        /// an XML string (RevokeResponse Class).
        /// If the method fails, an alert message
        /// suitable for displaying to the user is returned instead.
        /// </param>
        /// <example>See Code Example for <see cref="GetLicense">GetLicense</see> (Visual Basic and Visual C#).</example>
        public bool RevokeLicense(string webServiceUrl, string activationKey, bool revoke, out string response)
        {
            String strRevoke;
            // The flag only picks which literal is sent: true asks for the final revocation step
            // and false for the preliminary one that just disables the key.
            if (revoke == true)
            {
                strRevoke = CommonLiterals.strFinalRevoke;
            }
            else
            {
                strRevoke = CommonLiterals.strPrelimRevoke;
            }
            // The outcome and the response text come straight from sndt, so success and failure
            // reporting follow its rules.
            return sndt(webServiceUrl, activationKey, strRevoke, out response);
        }
        /// <summary>
        /// Configure the BasicHttpBinding to be used as endpoint for the LPS.
        /// </summary>
        /// <param name="https">If True, configure an SSL binding</param>
        /// <returns>The Binding that will be passed to the proxy class</returns>
        public BasicHttpBinding ConfigBinding(bool https)
        {
            // The security mode is set from the https flag here and set again below, so a plain
            // http endpoint gets no transport security.
            BasicHttpBinding binding = new BasicHttpBinding(https == true ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);

            binding.Name = CommonLiterals.serviceBindingName;

            binding.CloseTimeout = TimeSpan.FromMinutes(1);
            binding.OpenTimeout = TimeSpan.FromMinutes(1);

            // The timeout is the larger of 30 minutes and the configured wsTimeout: a 45 minute
            // setting gives 45 minutes, and a 10 minute setting still gives 30.
            TimeSpan timeout = TimeSpan.FromMinutes(30);
            if (lpsSection.wsTimeout > timeout)
                timeout = lpsSection.wsTimeout;

            binding.ReceiveTimeout = timeout;
            binding.SendTimeout = timeout;

            binding.BypassProxyOnLocal = false;
            // Message, pool, string and array limits are raised to Int32.MaxValue so that large
            // replies such as product data sets fit, while nesting depth stays capped at 32.
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.MaxBufferPoolSize = int.MaxValue;
            binding.TextEncoding = Encoding.UTF8;
            binding.UseDefaultWebProxy = true;
            binding.AllowCookies = false;
            binding.ReaderQuotas.MaxDepth = 32;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxBytesPerRead = 4096;
            binding.ReaderQuotas.MaxNameTableCharCount = 163840;

            // Transport security here uses no client credential, so the server is reached over SSL
            // without sending a client certificate or HTTP login.
            if (https == true)
            {
                binding.Security.Mode = BasicHttpSecurityMode.Transport;
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            }

            return binding;
        }
        /// <summary>
        /// Configure the ContactDescription to be used in the Channel Factory.
        /// </summary>
        /// <returns>ContactDescription object.</returns>
        public static System.ServiceModel.Description.ContractDescription ConfigContractDescription()
        {
            ContractDescription cd = null;
            // The contract comes from the QlmServiceSoap interface, and
            // CreateServiceWithCredentials puts it on each new client endpoint.
            cd = ContractDescription.GetContract(typeof(QlmAspService.QlmServiceSoap));
            return cd;
        }
        /// <summary>
        /// Uses the instance's enableSoapExtension setting to decide whether the SOAP extension
        /// behaviour is attached.
        /// </summary>
        internal QlmService CreateService(string webServiceUrl, string operation)
        {
            return CreateServiceWithCredentials(webServiceUrl, operation, enableSoapExtension);
        }
        internal QlmService CreateServiceWithCredentials(string webServiceUrl, string operation, bool enableSoap)
        {
            // The caller's URL is normalised by Misc.QualifiedWsEndPoint first, so the https check
            // below runs on the final endpoint text.
            string endPointUrl = Misc.QualifiedWsEndPoint(webServiceUrl);
            EndpointAddress endPoint = new EndpointAddress(endPointUrl);
            // The scheme test is case-insensitive because the URL is lowercased first, and its
            // result sets the binding's security mode.
            bool https = endPointUrl.ToLower().StartsWith(CommonLiterals.httpsScheme);

            QlmService service = new QlmService(this.ConfigBinding(https), endPoint);
            service.Endpoint.Contract = QlmLicense.ConfigContractDescription();

            // The operation name is passed to the extension behaviour so that it knows which
            // request it is handling.
            if (enableSoap == true)
                service.Endpoint.Behaviors.Add(new SoapExtensionEndpointBehavior(operation));

            // With simulateNoConnectivity set, the client is built but then thrown away, and the
            // caller sees the same exception a real socket failure would raise.
            if (simulateNoConnectivity == true)
                throw new QlmLicenseLib.NoInternetConnectionException("ErrorNoSocketConnection");

            return service;
        }

        /// <summary>
        /// Checks connectivity to the LPS
        /// </summary>
        public bool Ping(string webServiceUrl, out string response, out DateTime serverDate)
        {
            bool flag = false;
            response = String.Empty;
            serverDate = DateTime.MinValue;

            // Requirements runs before any network access, so its checks apply to every ping.
            Requirements();

            // The local network check is optional; when it fails, response holds the message
            // NetworkInformation.IsOnline gave and no request is sent.
            if (this.CheckInternetConnection == true)
            {
                if (NetworkInformation.IsOnline(out response) == false)
                    return false;
            }

            try
            {
                if (QlmWebServices.UseRestApi(this, webServiceUrl) == true)
                {
                    response = QlmWebServices.RestPing(this, Misc.QualifiedWsEndPoint(webServiceUrl));
                }
                else
                {
                    QlmService service = null;
                    service = CreateService(webServiceUrl, CommonLiterals.RequestPing);
                    // Result blocks until the async SOAP call ends, so Ping is synchronous for its
                    // caller.
                    response = service.pingAsync(QlmWebServiceUtils.soapExtension).Result.results;
                }
            }
            catch (System.Net.WebException wex)
            {
                // A web error does not return here; the handler's message goes on to the
                // deserialize step below, which then decides the returned flag.
                response = webexception.webExceptionStandardHandler(this, System.Reflection.MethodBase.GetCurrentMethod(), wex, webServiceUrl, true);
            }
            catch (Exception ex)
            {
                // Any other error returns false at once, with the message and full stack trace as
                // the response.
                response = ex.ToMessageAndCompleteStacktrace();
                return false;
            }
            string temp = string.Empty;
            ILicenseInfo _d = new LicenseInfo();
            // The raw reply is parsed into a LicenseInfo; the server date comes from its
            // ResultsDate and the response becomes the parsed text.
            flag = webexception.deserialize(response, out _d, out temp);
            serverDate = _d.ResultsDate;
            response = temp;
            return flag;
        }
        public bool TestUrl(string webServiceUrl, out string response)
        {
            bool flag = false;
            response = String.Empty;
            try
            {
                // Unlike Ping, TestUrl does not call Requirements and does not check local
                // connectivity.
                if (QlmWebServices.UseRestApi(this, webServiceUrl) == true)
                {
                    response = QlmWebServices.RestTestUrl(this, Misc.QualifiedWsEndPoint(webServiceUrl));
                    // Success means only that the server sent back non-blank text; the content
                    // itself is not checked.
                    return response.IsNullOrWhiteSpace() == false;
                }

                QlmService service = CreateService(webServiceUrl, CommonLiterals.RequestTestUrl);
                response = service.testUrlAsync().Result;
                flag = response.IsNullOrWhiteSpace() == false;
            }
            catch (System.Net.WebException wex)
            {
                // A web error returns false with the handler's message, while other errors fall
                // through to the final return after setting the stack trace text.
                response = webexception.webExceptionStandardHandler(this, System.Reflection.MethodBase.GetCurrentMethod(), wex, webServiceUrl);
                return flag;
            }
            catch (Exception ex)
            {
                response = ex.ToMessageAndCompleteStacktrace();
                flag = false;
            }
            return flag;
        }
        public bool IsOperationEnabled(string webServiceUrl, string operation)
        {
            string response = string.Empty, alertMessage = string.Empty;

            Requirements();
            // The URL is validated before the operation name is encrypted, so an invalid URL is
            // rejected before any request is prepared.
            QlmWebServices.ValidateUrl(this, webServiceUrl);

            string Operation;
            try
            {
                // The operation name is encrypted with the admin signature before sending, on both
                // the REST and the SOAP path.
                Operation = this.wsUtils.encodeAndEncrypt(operation, this.wsUtils.adminSignature, this.encryptionEncoding);
                if (QlmWebServices.UseRestApi(this, webServiceUrl) == true)
                {
                    response = QlmWebServices.RestIsOperationEnabled(this, Misc.QualifiedWsEndPoint(webServiceUrl), Operation);
                }
                else
                {
                    QlmService service = CreateService(webServiceUrl, CommonLiterals.RequestIsOperationEnabled);
                    response = service.isOperationEnabledAsync(QlmWebServiceUtils.soapExtension, Operation).Result.response;
                }
            }
            catch (System.Net.WebException wex)
            {
                // Only web errors are caught here; any other exception, including one from
                // encryption, reaches the caller.
                response = webexception.webExceptionStandardHandler(this, System.Reflection.MethodBase.GetCurrentMethod(), wex, webServiceUrl);
            }
            ILicenseInfo _d = new LicenseInfo();
            string responseField = string.Empty;
            // The result is just whether the reply deserializes successfully; the parsed fields
            // are not looked at further.
            if (webexception.deserialize(response, out _d, out responseField) == true)
                return true;

            return false;
        }
        public void DownloadProducts(string webServiceUrl, ref DateTime serverDate, ref string dataSet, out string response)
        {
            string remoteProductsDataSet = string.Empty;
            response = string.Empty;
            QlmService service = null;
            DownloadProductsRequest request = null;
            DownloadProductsResponse _results = null;

            Requirements();
            QlmWebServices.ValidateUrl(this, webServiceUrl);

            // Any serverDate the caller passed in is reset to MinValue, so both the REST and SOAP
            // requests are sent with that minimum date.
            serverDate = DateTime.MinValue;
            try
            {
                // The fixed argument string is encrypted with the admin signature, the same way
                // operation names are.
                String encryptedWebServiceArgs = this.wsUtils.encodeAndEncrypt(CommonLiterals.strDownloadProductsArgs, this.wsUtils.adminSignature, this.encryptionEncoding);
                if (QlmWebServices.UseRestApi(this, webServiceUrl) == true)
                {
                    response = QlmWebServices.RestDownloadProducts(this, Misc.QualifiedWsEndPoint(webServiceUrl), encryptedWebServiceArgs, ref serverDate, ref remoteProductsDataSet);
                }
                else
                {
                    service = CreateService(webServiceUrl, CommonLiterals.RequestDownloadProducts);
                    // The empty data set and the reset server date go into the request; the reply
                    // supplies the real data set and the last product update date.
                    request = new DownloadProductsRequest(QlmWebServiceUtils.soapExtension, encryptedWebServiceArgs, serverDate, remoteProductsDataSet);
                    _results = service.downloadProductsAsync(request).Result;
                    response = _results.result;
                    remoteProductsDataSet = _results.eDataSet;
                    serverDate = _results.lastProductUpdate;
                }
            }
            catch (System.Net.WebException wex)
            {
                response = webexception.webExceptionStandardHandler(this, System.Reflection.MethodBase.GetCurrentMethod(), wex, webServiceUrl);
            }
            try
            {
                string alertMessage = string.Empty;
                // The data set is decrypted into the caller's dataSet; if that gives blank text,
                // the raw received string is returned instead.
                this.wsUtils.decryptAndDecode(remoteProductsDataSet, this.wsUtils.adminSignature, this.encryptionEncoding, out dataSet, out alertMessage);
                if (dataSet.IsNullOrWhiteSpace())
                {
                    dataSet = remoteProductsDataSet;
                }
            }
            catch (System.Net.WebException wex)
            {
                response = webexception.webExceptionStandardHandler(this, System.Reflection.MethodBase.GetCurrentMethod(), wex, webServiceUrl);
            }
            return;
        }
        /// <summary>
        /// Passes true as the fourth argument to wsUploadProducts, which does the upload itself.
        /// </summary>
        public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, out string response)
        {
            return this.wsUploadProducts(webServiceUrl, productsXml, updatedUtcDate, true, out response);
        }
    }
}
