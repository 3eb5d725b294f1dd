using System;
using System.Net;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Description;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// This method deletes the user from the database.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL, for instances: http://localhost/QlmService/QlmService.asmx </param>
        /// <param name="email">The user email</param>
        /// <param name="deleteUserAccount">if set to <c>true</c> delete the user account.</param>
        /// <param name="response">The response as a XML string.</param>
        /// <returns>true if the call was successful, false otherwise. On false, ErrorMessage contains a detailed description.</returns>
        public bool DeleteUserEx(string webServiceUrl, string email, bool deleteUserAccount, out string response)
        {

            ILicenseInfo LicInfo = new LicenseInfo();
            string ErrorMsg = string.Empty;
            response = string.Empty;

            EnsureLicenseLoaded();

            ResetConnection(webServiceUrl);

            try
            {
                // The email is encrypted with the general key, while the licence key methods use
                // the default licence encryption key.
                string encryptedEmail = wsUtils.EncryptXml(email, wsUtils.GetEncryptionKey(), encryptionEncoding);


                // Direct post and SOAP both send the same encrypted email; only the transport
                // differs.
                if (UsesDirectPost(webServiceUrl))
                {
                    response = PostDeleteUser(ResolveEndpoint(webServiceUrl), encryptedEmail, deleteUserAccount);
                }
                else
                {
                    QlmService service = CreateConfiguredService(webServiceUrl, GetCredentials(), enableSoapExtension);

                    response = service.DeleteUserAsync(QlmWebServiceUtils.soapExtension, encryptedEmail, deleteUserAccount).Result.result;
                }
            }
            catch (WebException e)
            {
                // A web failure is turned into an error response string, so it flows through the
                // same parsing below instead of escaping; other exceptions are not caught here.
                response = HandleWebException(GetErrorContext(), e, webServiceUrl);
            }


            // Success is judged only from the parsed response; the parsed licence info and error
            // text are discarded.
            if (TryParseResponse(response, out LicInfo, out ErrorMsg) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the specified license key is valid.
        /// Use this method from your application to verify the license key.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL, for instances: http://localhost/QlmService/QlmService.asmx </param>
        /// <param name="activationKey">The license key string.</param>
        /// <param name="response">Response as a string</param>
        public void IsLicenseKeyValid(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;

            EnsureLicenseLoaded();

            ResetConnection(webServiceUrl);

            try
            {
                // A blank key ends the call with response left empty; the error response built
                // here is not assigned, so callers see an empty string rather than an error
                // message.
                if (AppUtils.IsNullOrEmptyOrWhiteSpace(activationKey) == true)
                {
                    QlmWebServiceUtils.WsCreateErrorResponse(GetMissingArgumentMessage(), null, webServiceUrl, EServerErrorCode.License_MissingArgument);
                    return;
                }

                //[1] -  Generate encrypted string
                string encryptedKey = wsUtils.EncryptXml(activationKey, wsUtils.GetDefaultLicenseEncryptionKey(), encryptionEncoding);


                if (UsesDirectPost(webServiceUrl))
                {
                    response = PostIsLicenseKeyValid(ResolveEndpoint(webServiceUrl), encryptedKey);
                }
                else
                {
                    QlmService service = CreateConfiguredService(webServiceUrl, GetCredentials(), enableSoapExtension);
                    // Blocking on Result surfaces failures wrapped in an AggregateException, which
                    // the WebException handler below does not catch.
                    response = service.IsLicenseKeyValidAsync(QlmWebServiceUtils.soapExtension, encryptedKey).Result.response;
                }
            }
            catch (WebException e)
            {
                // Unlike the other methods, this one builds the error text directly and does not
                // route through HandleWebException.
                response = QlmWebServiceUtils.BuildWebExceptionError(GetErrorContext(), e);
            }

     
        }

        /// <summary>
        /// Determines whether the specified license key is revoked.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL, for instances: http://localhost/QlmService/QlmService.asmx </param>
        /// <param name="activationKey">The license key string.</param>
        /// <returns></returns>
        public bool IsLicenseKeyRevoked(string webServiceUrl, string activationKey)
        {
            // A key counts as revoked whenever the validity check reports an error status, so a
            // network failure or missing key also reads as revoked.
            string responseString;

            //Check to see if key was revoked
            IsLicenseKeyValid(webServiceUrl, activationKey, out responseString);

            TryParseResponse(responseString, out ILicenseInfo licInfo, out string error);

            if (licInfo.GlobalStatus == ReturnStatus.Error)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        private bool CheckLicenseKey(string webServiceUrl, string activationKey, out EServerErrorCode code, out string error)
        {
            string responseString = string.Empty;
            ILicenseInfo licInfo = new LicenseInfo();
            error = string.Empty;

            IsLicenseKeyValid(webServiceUrl, activationKey, out responseString);

            TryParseResponse(responseString, out licInfo, out error);

            // The error code comes from the parsed response even when parsing fails, in which case
            // it is whatever the parsed info holds by default.
            code = licInfo.ErrorCode;
            // Returns true when the server reported an error, not when the key is valid.
            return (licInfo.GlobalStatus == ReturnStatus.Error);
        }


        /// <summary>
        /// Determines whether the specified license key is activated.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL, for instances: http://localhost/QlmService/QlmService.asmx </param>
        /// <param name="activationKey">The license key string.</param>
        /// <param name="computerID">The computer ID where the license key should be validate</param>
        /// <param name="errorMsg">The error message.</param>
        /// <returns>
        ///   <c>true</c> if the specified activation key is activated; otherwise, <c>false</c>.
        /// </returns>
        public bool IsLicenseKeyActivated(string webServiceUrl, string activationKey, string computerID, out string errorMsg)
        {
            EnsureLicenseLoaded();

            ResetConnection(webServiceUrl);

            string responseString = string.Empty;
            try
            {
                // A blank key returns false with the missing-argument message without contacting
                // the server.
                if (AppUtils.IsNullOrEmptyOrWhiteSpace(activationKey) == true)
                {
                    errorMsg = GetMissingArgumentMessage();
                    return false;
                }


                //[1] -  Generate encrypted string
                string encryptedString = wsUtils.EncryptXml(activationKey, wsUtils.GetDefaultLicenseEncryptionKey(), encryptionEncoding);

                if (UsesDirectPost(webServiceUrl))
                {
                    responseString = PostIsLicenseKeyActivated(ResolveEndpoint(webServiceUrl), encryptedString, computerID);
                }
                else
                {
                    QlmService service = CreateConfiguredService(webServiceUrl, GetCredentials(), enableSoapExtension);

                    responseString = service.IsLicenseKeyActivatedAsync(QlmWebServiceUtils.soapExtension, encryptedString, computerID).Result.response;
                }
            }
            catch (WebException e)
            {
                responseString = HandleWebException(GetErrorContext(), e, webServiceUrl);
            }

            // The localized error code prefix lets the parser tell server error responses from a
            // plain boolean result; false is the fallback.
            return GetBoolResult(responseString, wsUtils.GetLocalizationString().GetString(EMessageKey.Global_WebserviceErrorCodePrefix), false, out errorMsg);
        }

        /// <summary>
        /// Determines the remaining computer activations for the specified license key.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL, for instances: http://localhost/QlmService/QlmService.asmx </param>
        /// <param name="activationKey">The license key string.</param>
        /// <param name="errorMsg">The error message.</param>
        /// <returns>
        ///   The remaining number of computers a license key can be activated on. Returns -1 if error was encountered..
        /// </returns>
        public int GetRemainingActivations(string webServiceUrl, string activationKey, out string errorMsg)
        {
            string responseString = string.Empty;

            EnsureLicenseLoaded();

            ResetConnection(webServiceUrl);

            try
            {

                //[1] -  Generate encrypted string
                string encryptedString = wsUtils.EncryptXml(activationKey, wsUtils.GetDefaultLicenseEncryptionKey(), encryptionEncoding);


                if (UsesDirectPost(webServiceUrl))
                {
                    responseString = PostGetRemainingActivations(ResolveEndpoint(webServiceUrl), encryptedString);
                }
                else
                {
                    QlmService service = CreateConfiguredService(webServiceUrl, GetCredentials(), enableSoapExtension);

                    responseString = service.GetRemainingActivationsAsync(QlmWebServiceUtils.soapExtension, encryptedString).Result.response;
                }
            }
            catch (WebException e)
            {
                responseString = HandleWebException(GetErrorContext(), e, webServiceUrl);
            }

            // -1 is returned when the response carries an error or cannot be read as an integer.
            return GetIntResult(responseString, wsUtils.GetLocalizationString().GetString(EMessageKey.Global_WebserviceErrorCodePrefix), -1, out errorMsg);
        }



        /// <summary>
        /// Revokes the specified license key from use and it cannot be activated.
        /// This method can only be executed by Admin level user.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL, for instances: http://localhost/QlmService/QlmService.asmx </param>
        /// <param name="activationKey">The license key string.</param>
        /// <param name="revoke">True to revoke license, false otherwise.</param>
        /// <param name="response">The response.</param>
        /// <returns>true if the revoke operation was successful, false otherwise.</returns>
        public bool RevokeLicense(string webServiceUrl, string activationKey, bool revoke, out string response)
        {
            string XmlTag = string.Empty;

            // Revoking and restoring are the same status update; only the localized status tag
            // sent to the server differs.
            if (revoke == true)
            {
                XmlTag = wsUtils.GetLocalizationString().GetString(EMessageKey.RevokeLicense_AdminRevoked);
            }
            else
            {
                XmlTag = wsUtils.GetLocalizationString().GetString(EMessageKey.RevokeLicense_Activated);
            }

            return SetStatusForActivationKey(webServiceUrl, activationKey, XmlTag, out response);
        }

     
    

        /// <summary>
        /// Configs the binding.
        /// </summary>
        /// <param name="https">if set to <c>true</c> https.</param>
        /// <returns></returns>
        public BasicHttpBinding ConfigBinding(bool https)
        {
            // Open and receive timeouts start at 30 minutes (30 * 60 * 1000 = 1,800,000 ms) and
            // are only raised, never lowered, by the configured read timeout.
            long AdditionalMs = 30 * 60 * 1000;

            BasicHttpBinding tmp = new BasicHttpBinding((https ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None));

            tmp.Name = wsUtils.GetLocalizationString().GetString(EMessageKey.Http_Binding_Name);

            tmp.AllowCookies = false;
            // Buffer pool, message size and reader string and array quotas are raised to
            // Int32.MaxValue so large XML responses are not rejected by the default limits.
            tmp.MaxBufferPoolSize = Int32.MaxValue;  // default 512K 
            tmp.MaxReceivedMessageSize = Int32.MaxValue;  // default 65536 
            tmp.TextEncoding = Encoding.UTF8;

            tmp.UseDefaultWebProxy = true;
            tmp.BypassProxyOnLocal = false;

            
            // A configured timeout of 2,400,000 ms replaces the 1,800,000 ms floor; anything at or
            // below the floor leaves it unchanged.
            if (ReadTimeoutValue() > AdditionalMs)
            {
                AdditionalMs = ReadTimeoutValue();
            }

            // Close and send timeouts stay at one minute whatever timeout is configured, so only
            // opening and receiving get the longer window.
            tmp.CloseTimeout = TimeSpan.FromMinutes(1);

          
            tmp.OpenTimeout = HttpUtils.MilliSecondsToTimeSpan(AdditionalMs);
            tmp.ReceiveTimeout = HttpUtils.MilliSecondsToTimeSpan(AdditionalMs);

            tmp.SendTimeout = TimeSpan.FromMinutes(1);

            // Nesting depth, bytes per read and name table size keep finite limits even though the
            // size quotas above are lifted.
            tmp.ReaderQuotas.MaxDepth = 32;
            tmp.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            tmp.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            tmp.ReaderQuotas.MaxBytesPerRead = 4096;
            tmp.ReaderQuotas.MaxNameTableCharCount = 163840;

            // Transport mode is already chosen in the constructor; this repeats it and sets no
            // client credential, so HTTPS here relies on the server certificate only.
            if (https)
            {
                tmp.Security.Mode = BasicHttpSecurityMode.Transport;
                tmp.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            }

            return tmp;
        }

        /// <summary>
        /// Configs the contract description.
        /// </summary>
        /// <returns></returns>
        public static ContractDescription ConfigContractDescription()
        {
            return ContractDescription.GetContract(typeof(QlmAspService.QlmServiceSoap));
        }

        internal QlmService CreateService(string webserviceUrl, string credentials)
        {
            return CreateConfiguredService(webserviceUrl, credentials, enableSoapExtension);
        }

        internal QlmService CreateConfiguredService(string webserviceUrl, string credentials, bool enableHttpsSecurity)
        {
            QlmService Service = null;

            string Url = ResolveEndpoint(webserviceUrl);

            EndpointAddress EndpintAddress = new EndpointAddress(Url);

            // Transport security for the binding follows the scheme of the resolved endpoint, not
            // the enableHttpsSecurity argument, which is only passed on to certificate validation.
            bool EnableHttpsSecurity = AppUtils.AreEqualCaseInsensitive(Uri.UriSchemeHttps, EndpintAddress.Uri.Scheme);


            Service = new QlmService(ConfigBinding(EnableHttpsSecurity), EndpintAddress);

            ContractDescription Contract = ConfigContractDescription();

            Service.Endpoint.Contract = Contract;

            wsUtils.AttachCertificateValidation(Service, GetCredentials(), enableHttpsSecurity);

            // The simulated outage is thrown only after the client is fully built, so the
            // configuration path still runs before the call is refused.
            if (simulateNoConnectivity == true)
            {
                throw new NoServerConnectionException(wsUtils.GetLocalizationString().GetString(QlmWebServiceUtils.GetMessageKeyString(EServerErrorCode.Server_NotAvaliable)));
            }

            return Service;
        }

        /// <summary>
        /// Pings the server to see if it more or less alive on the and also returns the server current time
        /// </summary>
        /// <param name="webServiceUrl">The web service URL, for instances: http://localhost/QlmService/QlmService.asmx </param>
        /// <param name="response">The response as a XML string.</param>
        /// <param name="serverDate">The server date.</param>
        /// <returns>true if the system could establish communication with the server , false otherwise </returns>
        public bool Ping(string webServiceUrl, out string response, out DateTime serverDate)
        {
            serverDate = DateTime.MinValue;
            string Error = string.Empty;
            bool Result = false;

            response = string.Empty;

            EnsureLicenseLoaded();

            //if out of network detected, return rights away
            if (IsNetworkOnOutOfServiceMode() == true)
            {
                if (NetworkIsOutOfServiceExceptionCheck(ref response) == false)
                {
                    return false;
                }
            }

            try
            {
                if (UsesDirectPost(webServiceUrl))
                {
                    response = PostPing(ResolveEndpoint(webServiceUrl));
                }
                else
                {
                    QlmService Service = CreateConfiguredService(webServiceUrl, GetCredentials(), enableSoapExtension);

                    response = Service.PingAsync(QlmWebServiceUtils.soapExtension).Result.results;
                }
            }
            catch (WebException e)
            {
                // The final true asks the handler to treat this as a ping, so the failure is
                // reported in ping form.
                response = HandleWebException(GetErrorContext(), e, webServiceUrl, true);
            }
            catch (Exception e)
            {
                response = AppUtils.GetExceptionInformation(e);
                return false;
            }


            ILicenseInfo LicInfo;

            // Both branches take the server date and replace response with the parse error text;
            // only the return value differs.
            if (TryParseResponse(response, out LicInfo, out Error) == false)
            {
                serverDate = LicInfo.ServerDate;
                response = Error;
            }
            else
            {
                serverDate = LicInfo.ServerDate;
                response = Error;

                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Determines whether this instance can access the webservice.
        ///This is intended to check if the web site URL given to you is properly working.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL, for instances: http://localhost/QlmService/QlmService.asmx </param>
        /// <param name="response">Response</param>
        /// <returns>true, if the system can access the the service url; false otherwise.</returns>
        public bool TestUrl(string webServiceUrl, out string response)
        {
            bool Result = false;
          

            response = string.Empty;

            try
            {
                // TestUrl does not load the licence or reset the connection first, unlike the
                // other calls.
                if (UsesDirectPost(webServiceUrl))
                {
                    response = PostIsWebServicePresent(ResolveEndpoint(webServiceUrl));
                }
                else
                {

                    QlmService Service = CreateConfiguredService(webServiceUrl, GetCredentials(), enableSoapExtension);
                    response = Service.IsWebServicePresentAsync().Result;
                }
            }
            catch (WebException e)
            {
                response = HandleWebException(GetErrorContext(), e, webServiceUrl);
                return Result;
            }
            catch (Exception e)
            {
                response = AppUtils.GetExceptionInformation(e);
                return Result;
            }


            // Any non-blank reply counts as a working service; its content is not inspected.
            Result = !AppUtils.IsNullOrEmptyOrWhiteSpace(response) ? true : false;
        
            return Result;
        }

        /// <summary>
        /// Determines whether the specified operation is enabled.
        ///Each account, product, license key, have a list of unique operation settings
        /// </summary>
        /// <param name="webServiceUrl">The web service URL, for instances: http://localhost/QlmService/QlmService.asmx </param>
        /// <param name="operation">An operation, for instances: ASP_PRODUCT_ACTIVATION</param>
        /// <returns></returns>
        public bool IsOperationEnabled(string webServiceUrl, string operation)
        {
            string responseString = string.Empty;

            EnsureLicenseLoaded();

            ResetConnection(webServiceUrl);
    
            ILicenseInfo LicInfo = new LicenseInfo();
            string error = string.Empty;

            try
            {
                //[1] -  Generate encrypted string
                string encryptedString = wsUtils.EncryptXml(operation, wsUtils.GetDefaultLicenseEncryptionKey(), encryptionEncoding);

                if (UsesDirectPost(webServiceUrl))
                {
                    responseString = PostIsOperationEnabled(ResolveEndpoint(webServiceUrl), encryptedString);
                }
                else
                {

                    QlmService service = CreateConfiguredService(webServiceUrl, GetCredentials(), enableSoapExtension);

                    responseString = service.IsOperationEnabledAsync(QlmWebServiceUtils.soapExtension, encryptedString).Result.response;
                }
            }
            catch (WebException e)
            {
                responseString = HandleWebException(GetErrorContext(), e, webServiceUrl);
            }

            // The operation is enabled only when the response parses without an error.
            return (TryParseResponse(responseString, out LicInfo, out error) == false ? false : true);
        }
    }
}
