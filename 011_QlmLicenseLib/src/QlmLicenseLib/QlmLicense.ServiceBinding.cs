/*
 * Sends license-server requests either through a SOAP proxy or through a file-based route, chosen
 * for each URL by IsFileWebService. For web calls, CreateEndpointService resolves the endpoint URL
 * and builds a BasicHttpBinding from ConfigBinding, with transport security when the URL starts
 * with https:. It then attaches an endpoint behavior and configures the SOAP extension before
 * handing the proxy back. Callers block on each async proxy call through Result. They turn the
 * returned text into a result with ParseDataToInt or ParseLicenseResponse.
 */
using System;
using System.Text;
using System.ComponentModel;
using QlmLicenseLib.QlmWebService;
using QlmAspService;
using System.Xml.Serialization;
using QlmLicenseLib.InstallerService;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Net;
using IsUtils;
using System.Reflection;
using ServiceModelEx;
using System.ServiceModel;
using QlmCommonLib;
using System.Security.Cryptography.X509Certificates;
using QlmAuthentication;


namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {

        #region Public Methods

        /// <summary>
        /// ValidateUrl runs outside the try block, so anything it throws reaches the caller.
        /// Exceptions other than WebException and AggregateException also propagate.
        /// </summary>
        public int GetRemainingActivations(string webServiceUrl, string activationKey, out string errorMsg)
        {
            string content = String.Empty;

            ResetLastError();
            ValidateUrl(webServiceUrl);

            try
            {
                // The key is encoded before the route is chosen, so the web route and the file
                // route both receive the same encoded value.
                string key = wsUtils.EncodeString(activationKey, wsUtils.GetEncryptionKey(), encryptionEncoding);

                if (!IsFileWebService(webServiceUrl))
                {
                    //prepare and call the web service 
                    QlmService proxy = CreateEndpointService(webServiceUrl, GetWebServiceExtension(), enableSoapExtension);

                    // Blocking on Result wraps a failure from the async call in an
                    // AggregateException, which the handler below turns into -1 with the reason in
                    // errorMsg.
                    content = proxy.RemainingActivationsAsync(QlmWebServiceUtils.soapExtension, key).Result.response;
                }
                else
                {
                    // The file route gets the resolved service URL rather than the raw argument,
                    // matching what CreateEndpointService uses for the web route.
                    content = FileRemainingActivations(GetServiceUrl(webServiceUrl), key);
                }
            }
            catch (WebException ex)
            {
                // The method does not return here: the text from WriteWebException still goes to
                // the integer parser below.
                content = WriteWebException(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }
            catch (AggregateException ex)
            {
                errorMsg = QlmExceptionHandler.GetConnectionException(ex);
                return -1;
            }

            // Both routes end here with a string. The parser is given Constants.Error and a
            // default of -1, and it sets errorMsg for the caller.
            return QlmServerUtils.ParseDataToInt(this, content, QlmLicenseLib.Constants.Error, -1, out errorMsg);
        }

        /// <summary>
        /// Revokes an activation key. 
        /// </summary>
        /// <param name="webServiceUrl">Complete url including http:// and site to QLM</param>
        /// <param name="activationKey">Activation key to revoke</param>
        /// <param name="revoke">True to revoke, false to unrevoke</param>
        /// <param name="response">message from web server</param>
        public bool RevokeLicense(string webServiceUrl, string activationKey, bool revoke, out string response)
        {
            // Passing false sets the active state, so the same call both revokes and reinstates a
            // key through SetKeyState.
            string state;
            if (revoke)
            {
                state = QlmLicenseLib.Constants.RevokedState;
            }
            else
            {
                state = QlmLicenseLib.Constants.ActiveState;
            }

            return SetKeyState(webServiceUrl, activationKey, state, out response);
        }

        /// <summary>
        /// Gets WCF Binding for HTTP or HTTPS. Uses basicHttpBinding
        /// </summary>
        public BasicHttpBinding ConfigBinding(bool https)
        {
            BasicHttpBinding basicBinding;

            if (https)
            {
                basicBinding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
            }
            else
            {
                basicBinding = new BasicHttpBinding(BasicHttpSecurityMode.None);
            }

            // The binding name comes from a shared constant, so every proxy built here carries the
            // same name.
            basicBinding.Name = QlmLicenseLib.QlmWebServiceUtils.BindingName;

            basicBinding.CloseTimeout = TimeSpan.FromMinutes(1);
            basicBinding.OpenTimeout = TimeSpan.FromMinutes(1);

            // The timeout is never below 30 minutes (1,800,000 ms). A configured 600000 keeps
            // 1800000, while 3600000 raises both send and receive to one hour.
            long duration = 1800000; // 30 minutes

            if (QlmTimeout.GetTimeout(this) > duration)
            {
                duration = QlmTimeout.GetTimeout(this);
            }

            basicBinding.SendTimeout = TimeSpan.FromMilliseconds(duration);
            basicBinding.ReceiveTimeout = TimeSpan.FromMilliseconds(duration);

            basicBinding.AllowCookies = false;
            // Buffer, message and string limits are set to int.MaxValue so large license responses
            // are not rejected by default WCF quotas.
            basicBinding.MaxBufferPoolSize = int.MaxValue;
            basicBinding.MaxReceivedMessageSize = int.MaxValue;
            basicBinding.TextEncoding = Encoding.UTF8;
            basicBinding.UseDefaultWebProxy = true;
            basicBinding.BypassProxyOnLocal = false;

            // The reader quotas allow XML nesting up to 32 levels and read 4 KB per read call.
            basicBinding.ReaderQuotas.MaxDepth = 32;
            basicBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            basicBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            basicBinding.ReaderQuotas.MaxBytesPerRead = 4 * 1024;
            basicBinding.ReaderQuotas.MaxNameTableCharCount = 163840;

            // For HTTPS the client sends no HTTP credentials; transport security covers only the
            // channel.
            if (https)
            {
                basicBinding.Security.Mode = BasicHttpSecurityMode.Transport;
                basicBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            }

            return basicBinding;
        }

        /// <summary>
        /// Gets Description as seen by clients.
        /// </summary>
        public static ContractDescription ConfigContractDescription()
        {
            ContractDescription contractDescription;

            // The contract description is built from the QlmServiceSoap interface type, not from a
            // live endpoint.
            var rt = typeof(QlmAspService.QlmServiceSoap);
            contractDescription = ContractDescription.GetContract(rt);

            return contractDescription;
        }

        /// <summary>
        /// Checks connectivity to QLM server
        /// </summary>
        public bool Ping(string webServiceUrl, out string response, out DateTime serverDate)
        {
            bool ret = false;
            serverDate = DateTime.MinValue;
            response = String.Empty;

            ResetLastError();

            // When the connectivity check is enabled and the machine is offline, IsOnline fills
            // response and the service is never called.
            if (IsConnectivityCheckEnabled())
            {
                if (!IsOnline(ref response))
                {
                    return false;
                }
            }

            try
            {
                if (!IsFileWebService(webServiceUrl))
                {
                    //prepare and call the Web service 
                    QlmService serviceProxy = CreateEndpointService(webServiceUrl, GetWebServiceExtension(), enableSoapExtension);

                    response = serviceProxy.PingAsync(QlmWebServiceUtils.soapExtension).Result.results;
                }
                else
                {
                    response = FilePing(GetServiceUrl(webServiceUrl));
                }
            }
            catch (WebException wex)
            {
                // A WebException does not end the method; its text is parsed below like a normal
                // reply.
                response = WriteWebException(MethodBase.GetCurrentMethod(), wex, webServiceUrl, true);
            }
            catch (Exception e)
            {
                // Any other exception, including the AggregateException from blocking on Result,
                // returns false with the connection message in response.
                response = QlmExceptionHandler.GetConnectionException(e);
                return false;
            }

            ILicenseInfo objLicense = new LicenseInfo();
            string decodedResponse = string.Empty;

            // Parsing fills ServerDate on the license object. The raw reply in response is then
            // replaced with its decoded text.
            ret = ParseLicenseResponse(response, ref objLicense, ref decodedResponse);

            serverDate = objLicense.ServerDate;
            response = decodedResponse;

            return ret;
        }

        /// <summary>
        /// Checks web service url
        /// </summary>
        public bool TestUrl(string webServiceUrl, out string response)
        {
            // Unlike Ping, this method neither resets the last error nor checks connectivity
            // first.
            bool ret = false;
            response = String.Empty;

            try
            {
                if (!IsFileWebService(webServiceUrl))
                {
                    QlmService proxy = CreateEndpointService(webServiceUrl, GetWebServiceExtension(), enableSoapExtension);

                    // This call takes no SOAP-extension argument, and its Result is the reply
                    // string itself.
                    response = proxy.TestUrlAsync().Result;
                }
                else
                {
                    response = FileTestUrl(GetServiceUrl(webServiceUrl));
                    // On the file route, success means only that a non-empty string came back.
                    return !string.IsNullOrEmpty(response);
                }
                // On the web route, any reply that arrives without an exception counts as success,
                // whatever its content.
                ret = true;
            }
            catch (WebException wex)
            {
                response = WriteWebException(MethodBase.GetCurrentMethod(), wex, webServiceUrl);
            }
            catch (Exception e)
            {
                response = QlmExceptionHandler.GetConnectionException(e);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Checks if operation is enabled on QLM Pro
        /// </summary>
        public bool IsOperationEnabled(string webServiceUrl, string operation)
        {
            // ValidateUrl and any exception other than the two caught below propagate to the
            // caller.
            string response;

            ResetLastError();
            ValidateUrl(webServiceUrl);

            try
            {
                string op = wsUtils.EncodeString(operation, wsUtils.GetEncryptionKey(), encryptionEncoding);

                if (!IsFileWebService(webServiceUrl))
                {
                    //prepare and call web service 
                    QlmService serviceProxy = CreateEndpointService(webServiceUrl, GetWebServiceExtension(), enableSoapExtension);
                    response = serviceProxy.IsOperationEnabledAsync(QlmWebServiceUtils.soapExtension, op).Result.response;
                }
                else
                {
                    response = FileIsOperationEnabled(GetServiceUrl(webServiceUrl), op);
                }
            }
            catch (WebException wex)
            {
                response = WriteWebException(MethodBase.GetCurrentMethod(), wex, webServiceUrl);
            }
            catch (AggregateException)
            {
                // A failed async call yields false with no message, which looks the same as a
                // disabled operation.
                return false;
            }

            ILicenseInfo objLicense = new LicenseInfo();
            string message = string.Empty;

            // Only the parsed success flag is returned; the decoded message and license fields are
            // discarded.
            bool ret = ParseLicenseResponse(response, ref objLicense, ref message);

            return ret;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// This path uses the instance's enableSoapExtension field instead of taking the flag as a
        /// parameter.
        /// </summary>
        internal QlmService CreateService(string webServiceUrl, string webServiceExtension)
        {
            return CreateEndpointService(webServiceUrl, webServiceExtension, enableSoapExtension);
        }

        /// <summary>
        /// The enableSoapExtension parameter shadows the field of the same name, so only the passed
        /// value is used here.
        /// </summary>
        internal QlmService CreateEndpointService(string webServiceUrl, string webServiceExtension, bool enableSoapExtension)
        {
            string endpointUrl = GetServiceUrl(webServiceUrl);

            EndpointAddress EndPointAddress = new EndpointAddress(endpointUrl);

            bool https = endpointUrl.ToLowerInvariant().StartsWith(@"https:");

            QlmService serviceProxy = new QlmService(ConfigBinding(https), EndPointAddress);

            serviceProxy.Endpoint.EndpointBehaviors.Add(new QlmEndpointBehavior());

            // The webServiceExtension argument configures the proxy, so CreateService's second
            // parameter reaches it.
            wsUtils.ConfigureSoapExtension(serviceProxy, webServiceExtension, enableSoapExtension);

            // The simulated failure is thrown only after the proxy is fully built. Every caller
            // creates the proxy inside its try block, so this follows the same WebException path
            // as a real outage.
            if (simulateNoConnectivity)
            {
                throw new System.Net.WebException(QlmLicenseLib.Constants.NoConnectivity);
            }

            return serviceProxy;
        }
        #endregion
    }
}
