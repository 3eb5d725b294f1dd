using System;
using System.ComponentModel;
using System.Net;
using System.ServiceModel;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using QlmLicenseLib.QlmWebService;
using QRCoder;
using QlmWebService.Model;
using QlmWebService.Model.SOAP;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Security;
using System.Xml.Schema;


namespace QlmLicenseLib
{
    /// <summary>
    /// All public methods used to communicate with the QLM Web Server &amp; WCF Web Service are defined here.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {

        #region Terms Of Use Agreement Methods

        /// <summary>
        /// Deletes the user information associated with an email address on this system.
        /// </summary>
        /// <param name="webServiceUrl">
        /// The Web Service URL (IN).
        /// </param>
        /// <param name="email">
        /// User email address is used to identify the person using the software(IN).
        /// </param>
        /// <param name="deleteUserAccount">
        /// Whether or not to delete the user account(IN).
        /// </param>
        /// <param name="response">
        /// The result is string. (OUT)
        /// </param>
        /// <returns>
        /// Returns true or false, if true please continue to check the Status field of the IApiResponse.
        /// </returns>
        public bool DeleteUserEx(string webServiceUrl, string email, bool deleteUserAccount, out string response)
        {
            ILicenseInfo result;
            response = string.Empty;
            string errorMessage = string.Empty;

            // Every public server call shows the nag dialog before validating the URL or sending
            // anything.
            DisplayNagDialog();

            // The URL is validated before any request data is encoded.
            ValidateOnWebService(webServiceUrl);

            try
            {
                // The email is encoded with the admin key, whereas the key-related calls below use
                // the communication key.
                string encryptedEmail = wsUtils.EncodeRequestData(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                // There are two transports. A .NET Core server is called through the overload that
                // takes a resolved URL. Otherwise, a SOAP client is created and the async call is
                // blocked on with .Result.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.DeleteUserEx(GetWebServiceUrl(webServiceUrl), encryptedEmail, deleteUserAccount);
                }
                else
                {
                    QlmService svc = CreateWebServiceClient(webServiceUrl, GUID, this.enableSoapExtension);
                    response = svc.DeleteUserExAsync(QlmWebServiceUtils.soapExtension, encryptedEmail, deleteUserAccount).Result.result;
                }
            }
            catch (WebException e)
            {
                // On a network failure, an error response is built and then parsed like a server
                // reply, so the return value comes from ParseResults either way.
                response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
            }

            result = new LicenseInfo();
            errorMessage = string.Empty;

            // A true result means only that the response parsed. The caller still has to check the
            // status, as the summary notes.
            if (ParseResults(response, ref result, ref errorMessage))
            {
                return true;
            }

            return false;
        }

        #endregion Terms Of Use Agreement Methods

        #region License Key Activation/Revocation Methods

        /// <summary>
        /// Tells if particular license key is valid or not.
        /// </summary>
        /// <param name="webServiceUrl">
        /// The Web Service URL (IN).
        /// </param>
        /// <param name="activationKey">
        /// Activation key given at the time of purchase is used as unique id to identify the user(IN).
        /// </param>
        /// <param name="response">
        /// The result is Boolean. (OUT)
        /// </param>
        public void IsLicenseKeyValid(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            ValidateOnWebService(webServiceUrl);

            try
            {
                // An empty or null key stops the method here, before any encoding or network call
                // is made.
                if (StringChecks.IsNullOrEmpty(activationKey))
                {
                    this.ConstructServerErrorResponse(Resources.LocalizedString74, null, webServiceUrl, EServerErrorCode.License_MissingArgument);
                    return;
                }
                // Each call to EncodeRequestData uses the instance's encryptionEncoding, so the
                // server must decode with the same encoding and key.
                string encryptedKey = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.IsLicenseKeyValid(GetWebServiceUrl(webServiceUrl), encryptedKey);
                }
                else
                {
                    QlmService svc = CreateWebServiceClient(webServiceUrl, GUID, this.enableSoapExtension);
                    response = svc.IsLicenseKeyValidAsync(QlmWebServiceUtils.soapExtension, encryptedKey).Result.response;
                }
            }
            catch (WebException e)
            {
                // Unlike the other methods, this one reports network failures through
                // BuildErrorDetails instead of ConstructErrorResponse.
                response = BuildErrorDetails(Resources.LocalizedString28, e);
            }
        }

        /// <summary>
        /// Gets if particular activation key is revoked.
        /// Use this function to check if the license given to the user is revoked.
        /// </summary>
        /// <param name="webServiceUrl">
        /// The Web Service URL (IN).
        /// </param>
        /// <param name="activationKey">
        /// Activation key given at the time of purchase is used as unique id to identify the user(IN).
        /// </param>
        /// <returns>
        /// The result is Boolean.
        /// </returns>
        public bool IsLicenseKeyRevoked(string webServiceUrl, string activationKey)
        {
            string response;
            // Revocation is inferred from the validity check: the key counts as revoked whenever
            // the parsed status is Error, whether or not parsing succeeded.
            IsLicenseKeyValid(webServiceUrl, activationKey, out response);

            ILicenseInfo result = new LicenseInfo();
            string errorMessage = string.Empty;

            if (ParseResults(response, ref result, ref errorMessage))
                return result.Status == ReturnStatus.Error;
            else
                return result.Status == ReturnStatus.Error;
        }

        /// <summary>
        /// This method returns true when the validity check reports an Error status. The server
        /// error code is always copied to errorCode, including on the no-error path.
        /// </summary>
        private bool GetLicenseKeyError(string webServiceUrl, string activationKey, out EServerErrorCode errorCode, out string errorMessage)
        {
            string response = string.Empty;
            ILicenseInfo isValidResult;
            errorMessage = string.Empty;

            this.IsLicenseKeyValid(webServiceUrl, activationKey, out response);

            isValidResult = new LicenseInfo();
            // When parsing fails, errorMessage holds the parser's message and the status check
            // still decides the return value.
            if (!ParseResults(response, ref isValidResult, ref errorMessage))
            {
                errorCode = isValidResult.ServerErrorCode;
                return isValidResult.Status == ReturnStatus.Error;
            }
            else
            {
                if (isValidResult.Status == ReturnStatus.Error)
                {
                    errorCode = isValidResult.ServerErrorCode;
                    return true;
                }
                else
                {
                    errorCode = isValidResult.ServerErrorCode;
                    return false;
                }
            }
        }

        /// <summary>
        /// Determines if the activation key has been activated/installed for this computer.
        /// Use this function to check if the license given to the user has been activated on this computer.
        /// When a license key is activated for a particular computer, it cannot be used on another computer.
        /// </summary>
        /// <param name="webServiceUrl">
        /// The Web Service URL (IN).
        /// </param>
        /// <param name="activationKey">
        /// The license key(IN).
        /// </param>
        /// <param name="computerID">
        /// The computer's ID which is generated with a fingerprinting routine(IN).
        /// </param>
        /// <param name="errorMsg">
        /// The error description, if any(OUT).
        /// </param>
        /// <returns>
        /// Returns true if license key has already been activated, false otherwise.
        /// </returns>
        public bool IsLicenseKeyActivated(string webServiceUrl, string activationKey, string computerID, out string errorMsg)
        {
            string response = string.Empty;

            DisplayNagDialog();

            ValidateOnWebService(webServiceUrl);

            try
            {
                // A missing key returns false with a localized message and makes no server call,
                // so false here does not mean the server was asked.
                if (StringChecks.IsNullOrEmpty(activationKey))
                {
                    errorMsg = Resources.LocalizedString74;
                    return false;
                }
                string encryptedKey = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.IsLicenseKeyActivated(GetWebServiceUrl(webServiceUrl), encryptedKey, computerID);
                }
                else
                {
                    QlmService svc = CreateWebServiceClient(webServiceUrl, GUID, this.enableSoapExtension);
                    response = svc.IsLicenseKeyActivatedAsync(QlmWebServiceUtils.soapExtension, encryptedKey, computerID).Result.response;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
            }
            ILicenseInfo result = new LicenseInfo();
            string errorMessage = string.Empty;

            // The result node is read as a boolean, falling back to false. Any error text goes to
            // errorMsg.
            return ParseBooleanResult(response, XmlNodeResultName.Result, false, out errorMsg);
        }

        /// <summary>
        /// Returns the remaining allowed activations for a particular license key.  
        /// Use this function to let the user know how many more times they can activate this license.
        /// </summary>
        /// <param name="webServiceUrl">
        /// The Web Service URL (IN).
        /// </param>
        /// <param name="activationKey">
        /// The license key(IN).
        /// </param>
        /// <param name="errorMsg">
        /// The error description, if any(OUT).
        /// </param>
        /// <returns>
        /// Returns number of remaining activations or -1 if any error has occured.
        /// </returns>
        public int GetRemainingActivations(string webServiceUrl, string activationKey, out string errorMsg)
        {
            string response = string.Empty;

            DisplayNagDialog();

            ValidateOnWebService(webServiceUrl);

            try
            {
                // No empty-key check is done here, so an empty key is encoded and sent to the
                // server as is.
                string encryptedKey = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.GetRemainingActivations(GetWebServiceUrl(webServiceUrl), encryptedKey);
                }
                else
                {
                    QlmService svc = CreateWebServiceClient(webServiceUrl, GUID, this.enableSoapExtension);
                    response = svc.GetRemainingActivationsAsync(QlmWebServiceUtils.soapExtension, encryptedKey).Result.response;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
            }
            // The integer falls back to -1 when the result node cannot be read, which matches the
            // documented error value.
            return ParseIntResult(response, XmlNodeResultName.Result, -1, out errorMsg);
        }

        /// <summary>
        /// Revokes or reactivates access of the application purchased using a particular license key.
        /// </summary>
        /// <param name="webServiceUrl">
        /// The Web Service URL(IN).
        /// </param>
        /// <param name="activationKey">
        /// The license key(IN).
        /// </param>
        /// <param name="revoke">
        /// True to revoke the license key, False otherwise(IN).
        /// </param>
        /// <param name="response">
        /// The result is string. (OUT)
        /// </param>
        /// <returns>
        /// Returns true if number of activations were successfully decreased, false otherwise.
        /// </returns>
        public bool RevokeLicense(string webServiceUrl, string activationKey, bool revoke, out string response)
        {
            string isRevoke = string.Empty;
            // The revoke flag selects one of two communication keys. Both directions go through
            // UpdateLicenseInfo, so restoring a key uses the same path as revoking one.
            if (revoke)
                isRevoke = CommunicationKeys.LICENSE_REVOKE;
            else
                isRevoke = CommunicationKeys.LICENSE_UNREVOKE;

            return this.UpdateLicenseInfo(webServiceUrl, activationKey, isRevoke, out response);
        }

        /// <summary>
        /// Config binding
        /// </summary>
        public BasicHttpBinding ConfigBinding(bool https)
        {
            long timeout = 0L;

            BasicHttpBinding result = new BasicHttpBinding(https == true ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
            result.Name = "Bratelor_RestAPI_SingleNodeBinding";


            // This loop body always runs exactly once, because it ends in an unconditional break,
            // so every setting below is applied a single time per call.
            for (
                ; ; )
            {
                
                result.CloseTimeout = TimeSpan.FromMinutes(1);
                result.OpenTimeout = TimeSpan.FromMinutes(1);
                timeout = 1800000L;
                // The send and receive timeouts default to 1800000 ms (30 minutes). A larger
                // Timeout replaces that floor, but a smaller one never shortens it. For example,
                // Timeout = 3600000 gives 60 minutes, and Timeout = 60000 still gives 30 minutes.
                if (Timeout > timeout)
                    timeout = Timeout;
                result.SendTimeout = TimeSpan.FromMilliseconds(timeout);
                result.ReceiveTimeout = TimeSpan.FromMilliseconds(timeout);
                result.AllowCookies = false;
                // Both size limits are set to int.MaxValue so that large SOAP responses are not
                // rejected by the binding's default message size cap.
                result.MaxBufferPoolSize = 2147483647;
                result.MaxReceivedMessageSize = 2147483647;
                result.TextEncoding = Encoding.UTF8; 
                result.UseDefaultWebProxy = true;
                result.BypassProxyOnLocal = false;
                // The reader quotas let string and array content grow to int.MaxValue, while
                // nesting depth stays at 32 and each read is capped at 4096 bytes.
                result.ReaderQuotas = new XmlDictionaryReaderQuotas()
                {
                    MaxDepth = 32,
                    MaxStringContentLength = int.MaxValue,
                    MaxArrayLength = int.MaxValue,
                    MaxBytesPerRead = 4096,
                    MaxNameTableCharCount = 163840
                };
                if (https)
                {
                    result.Security.Mode = BasicHttpSecurityMode.Transport;
                    result.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                }
                break;
            }
            return result;
        }

        /// <summary>
        /// Config Contract Description
        /// </summary>
        public static ContractDescription ConfigContractDescription()
        {
            ContractDescription result = ContractDescription.GetContract(typeof(QlmAspService.QlmServiceSoap));

            return result;
        }

        /// <summary>
        /// Gets Client
        /// </summary>
        internal QlmService CreateWebService(string webServiceUrl, string guid)
        {
            // This overload always takes the instance's enableSoapExtension setting, while the
            // guid argument is passed through to CreateWebServiceClient.
            return CreateWebServiceClient(webServiceUrl, guid, this.enableSoapExtension);
        }

        internal QlmService CreateWebServiceClient(string webServiceUrl, string guid, bool enableSoapExtension)
        {
            QlmService svc = null;

            string defaultAspWebServiceUrl = GetWebServiceUrl(webServiceUrl);
            EndpointAddress endPoint = new EndpointAddress(defaultAspWebServiceUrl);
            // HTTPS is detected only by the "https" prefix of the resolved URL, compared after
            // lowercasing. Any other scheme gets a binding with security mode None.
            bool https = defaultAspWebServiceUrl.ToLower().StartsWith("https");

            // Both nested loops run once, since each ends in an unconditional break. A new client
            // is built on every call and is never cached.
            for (
                ; ; )
            {
                for (
                    ; ; )
                {
                    svc = new QlmService(ConfigBinding(https), endPoint);
                    // The endpoint contract is replaced with the description taken from
                    // QlmAspService.QlmServiceSoap, so the client speaks that SOAP contract
                    // regardless of the proxy's own default.
                    svc.ChannelFactory.Endpoint.Contract = ConfigContractDescription();

                    // The instance GUID is passed here rather than the guid parameter, so the
                    // parameter does not affect communication setup.
                    wsUtils.InitializeCommunication(svc, GUID, enableSoapExtension);
                    break;
                }

                // When simulateNoConnectivity is set, the client is fully built and then discarded
                // by this throw. Callers that catch only WebException will let this exception
                // propagate.
                if (simulateNoConnectivity)
                {
                    throw new Exception("Failed to connect to any licensing server");
                }
                break;
            }

            return svc;
        }

        #endregion License Key Activation/Revocation Methods

        #region Communication Methods

        /// <summary>
        /// Simply ping the WCF Web Service at the specified URL and get a response back.
        /// </summary>
        /// <param name="webServiceUrl">
        /// This property specifies the URL for the WCF Web Service.
        /// </param>
        /// <param name="response">
        /// The returned value from the ping request.
        /// </param>
        /// <param name="serverDate">
        /// If ping was successful the property will specify the licensing server's date.
        /// </param>
        /// <returns>
        /// If ping was successful the return value will be set to true.
        /// </returns>
        public bool Ping(string webServiceUrl, out string response, out DateTime serverDate)
        {
            string errorMessage;
            bool shouldContinue = false;
            serverDate = DateTime.MinValue;
            response = string.Empty;
            DisplayNagDialog();
            // With EnableFastPing, an unreachable service returns false before any client is
            // created, and response holds the text produced by CanReachWebService.
            if (EnableFastPing)
            {
                if (!CanReachWebService(out response))
                    return false;
            }

            try
            {
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.Ping(GetWebServiceUrl(webServiceUrl));
                }
                else
                {
                    QlmService svc = CreateWebServiceClient(webServiceUrl, GUID, this.enableSoapExtension);
                    response = svc.PingAsync(QlmWebServiceUtils.soapExtension).Result.results;
                }
            }
            catch (WebException e)
            {
                // The extra true argument is passed only from Ping. The other callers in this file
                // use the three-argument form.
                response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl, true);
            }
            catch (Exception e)
            {
                response = ExceptionFormatter.GetExceptionText(e);
                return false;
            }

            ILicenseInfo result = new LicenseInfo();
            errorMessage = string.Empty;

            // On a parse failure, the server date is still copied out and response is replaced by
            // the parser's error message rather than the raw reply.
            if (!ParseResults(response, ref result, ref errorMessage))
            {
                serverDate = result.ServerDate;
                response = errorMessage;
                shouldContinue = false;
            }
            else
            {
                serverDate = result.ServerDate;
                shouldContinue = true;
            }

            return shouldContinue;
        }

        /// <summary>
        /// Tests if webServiceUrl is a valid QLM Web Services URL.
        /// </summary>
        /// <param name="webServiceUrl">
        /// This property specifies the URL for the WCF Web Service.
        /// </param>
        /// <param name="response">
        /// The returned value from testing the URL. (OUT)
        /// </param>
        /// <returns>
        /// If the URL is valid, returns true, otherwise return false.
        /// </returns>
        public bool TestUrl(string webServiceUrl, out string response)
        {
            bool valid = false;

            response = string.Empty;
            try
            {
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.TestUrl(GetWebServiceUrl(webServiceUrl));
                }
                else
                {
                    QlmService svc = CreateWebServiceClient(webServiceUrl, GUID, this.enableSoapExtension);

                    response = svc.TestUrlAsync().Result;
                }
                // The URL counts as valid whenever the call returns any non-empty text. The
                // content of that reply is not inspected.
                valid = !StringChecks.IsNullOrEmpty(response);
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.LocalizedString28, e, webServiceUrl);
            }
            catch (Exception e)
            {
                response = ExceptionFormatter.GetExceptionText(e);
                valid = false;
            }

            return valid;
        }

        #endregion Communication Methods
    }
}
