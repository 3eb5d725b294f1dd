using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.ComponentModel;


namespace QlmLicenseLib
{
    //[
    // 
    // Definition of external programming interfaces for unmanaged code
    // (COM, C++, Visual Basic 6, Delphi etc.)
    //
    //]
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
          // 
          // UpdateUserEx4
          // 
          // Description
          // -----------
          // Updates the details of a user.
          //
          // Paramters
          // ---------
          // webServiceUrl : The QLM webservice url to connect to. This url will be obtained from the LicenseInfo class object after a
          //                 successful authentication or registration.
          //
          // previousEmail : Specify the previous email of a QLM user
          // customerInfo : Customer information object.
          //
          // response [out] : The response from the web service. This response value will always be set by this method irrespective of
          //                 success or failure. If the method has failed, then the ILicenseInfo.ServerErrorCode and ILicenseInfo.ServerErrorMessage field
          //                 will be set with the appropriate error code. You can use the Util.ParseResult method to parse the response
          //                 as an ILicenseInfo object.
        public void UpdateUserEx4(string webServiceUrl, string previousEmail, IQlmCustomerInfo customerInfo, out string response)
        {
            response = string.Empty;
            
            // Runs before validation and before any network call, on every public entry point
            // here.
            DisplayNagDialog();

            // Runs outside the try, so whatever it throws reaches the caller instead of becoming
            // an error response.
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                string encryptedEmail = wsUtils.EncryptData(previousEmail, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                QlmAspService.QlmCustomerInfo customerInfoLocal = ConvertQlmCustomerInfo(customerInfo);

                // The mode is chosen per call from the URL, so one instance can talk to both
                // server kinds. The new server gets the caller's customerInfo as is; the SOAP
                // calls below use the converted copy or single fields.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UpdateUserEx4(this, GetWebServiceUrl(webServiceUrl), encryptedEmail, customerInfo);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        // .Result blocks until the call finishes and wraps any failure in an
                        // AggregateException, which is why the fallback below catches that type
                        // rather than the fault itself.
                        response = qlmService.UpdateUserEx4Async(QlmWebServiceUtils.soapExtension, encryptedEmail, customerInfoLocal).Result.response;
                    }
                    catch (AggregateException e)
                    {
                        
                        //Fallback to UpdateUserEx2 for known error
                        if (Marshal.GetHRForException(e) == -2146233088)
                        {
                            // The fallback sends the same encrypted previous email and the
                            // customer fields one by one. Only the HRESULT tested above leads
                            // here.
                            response = qlmService.UpdateUserEx2Async(QlmWebServiceUtils.soapExtension, encryptedEmail, customerInfo.FullName, customerInfo.Email, customerInfo.Phone,
                                                            customerInfo.Fax, customerInfo.Mobile, customerInfo.Company, customerInfo.Address1, customerInfo.Address2,
                                                            customerInfo.City, customerInfo.State, customerInfo.Zip, customerInfo.Country, customerInfo.IpAddress,
                                                            customerInfo.Notes, customerInfo.IncludeInMailList, customerInfo.CreatedByAffiliate, customerInfo.PrivacyConsent).Result.response;
                        }
                        
                    }
                }
            }
            catch (WebException e)
            {
                // Turns a connection failure into an error response in the usual format, so
                // callers can always parse response.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }
        }


          // 
          // UpdatePrivacyConsent
          // 
          // Description
          // -----------
          // Change the privacy consent for a user.
          //
          // Paramters
          // ---------
          // webServiceUrl : The QLM webservice url to connect to. This url will be obtained from the LicenseInfo class object after a
          //                 successful authentication or registration.
          //
          // email : The email of the user.
          // consent : The privacy consent to set for the user.
          //
          // response [out] : The response from the web service. This response value will always be set by this method irrespective of
          //                 success or failure. If the method has failed, then the ILicenseInfo.ServerErrorCode and ILicenseInfo.ServerErrorMessage field
          //                 will be set with the appropriate error code. You can use the Util.ParseResult method to parse the response
          //                 as an ILicenseInfo object.
        public bool UpdatePrivacyConsent(string webServiceUrl, string email, bool consent, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                string encryptedEmail = wsUtils.EncryptData(email, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.UpdatePrivacyConsent(this, GetWebServiceUrl(webServiceUrl), encryptedEmail, consent);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.UpdatePrivacyConsentAsync(QlmWebServiceUtils.soapExtension, encryptedEmail, consent).Result.result;
                }

            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMessage = string.Empty;
            // The result is true or false according to ParseResults on the response. Any parsed
            // details stay in this local object.
            return ParseResults(response, ref licenseInfo, ref errorMessage);
        }


        //
        // DeleteUser
        //
        // Description
        // -----------
        // Deletes a user account on the QLM webserver.
        //
        // Parameters
        // ----------
        // webServiceUrl : The QLM webservice url to connect to.
        //
        // email : The email of the user to delete.
        //
        // response [out] : The response from the web service. This response value will always be set by this method irrespective of
        //                 success or failure. If the method has failed, then the ILicenseInfo.ServerErrorCode and ILicenseInfo.ServerErrorMessage field
        //                 will be set with the appropriate error code. You can use the Util.ParseResult method to parse the response
        //                 as an ILicenseInfo object.
        public bool DeleteUser(string webServiceUrl, string email, out string response)
        {
            // Same as DeleteUserEx with deleteUserAccount false.
            return DeleteUserEx(webServiceUrl, email, false, out response);
        }

        //
        // DeleteUserEx
        //
        // Description
        // -----------
        // Deletes a user account on the QLM webserver.
        //
        // Parameters
        // ----------
        // webServiceUrl : The QLM webservice url to connect to.
        //
        // email : The email of the user to delete.

        // deleteUserAccount : Whether to also delete the user account itself, or all references of the username in the licenses.
        //
        // response [out] : The response from the web service. This response value will always be set by this method irrespective of
        //                 success or failure. If the method has failed, then the ILicenseInfo.ServerErrorCode and ILicenseInfo.ServerErrorMessage field
        //                 will be set with the appropriate error code. You can use the Util.ParseResult method to parse the response
        //                 as an ILicenseInfo object.
        public bool DeleteUserEx(string webServiceUrl, string email, bool deleteUserAccount, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                // Unlike the other calls in this file, the email is encrypted with the admin key
                // rather than the communication key.
                string encryptedEmail = wsUtils.EncryptData(email, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.DeleteUserEx(this, GetWebServiceUrl(webServiceUrl), encryptedEmail, deleteUserAccount);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.DeleteUserExAsync(QlmWebServiceUtils.soapExtension, encryptedEmail, deleteUserAccount).Result.result;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            // A scratch object; only the boolean from ParseResults is returned, the parsed details
            // are dropped.
            ILicenseInfo licenseInfo = new LicenseInfo();

            //Parse results into error code
            string errorMessage = string.Empty;
            return ParseResults(response, ref licenseInfo, ref errorMessage);
        }

          // 
          // IsLicenseKeyValid
          // 
          // Description
          // -----------
          // Whether Key is valid on the QLM server, returns valid if the key exists,
          // and has not been revoked or expired.
          //
          // Paramters
          // ---------
          // webServiceUrl : The QLM webservice url to connect to. This url will be obtained from the LicenseInfo class object after a
          //                 successful authentication or registration.
          //
          // activationKey : The serial number for your product. If not specified, the method fails.
          //
          // response [out] : The response from the web service. If the method has failed, then the ILicenseInfo.ServerErrorCode and ILicenseInfo.ServerErrorMessage field
          //                 will be set with the appropriate error code. You can use the Util.ParseResult method to parse the response
          //                 as an ILicenseInfo object.
        public void IsLicenseKeyValid(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;
            
            DisplayNagDialog();

            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                // Null and empty keys are both stopped here before any encryption or network call.
                if (String.IsNullOrEmpty(activationKey))
                {
                    BuildServerErrorXml(Resources.Res_NoActivationKey, null, webServiceUrl, EServerErrorCode.ServerErrorCodeNoActivationKey);
                    return;
                }

                string encryptedActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.IsLicenseKeyValid(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = qlmService.IsLicenseKeyValidAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey).Result.response;
                }
            }
            catch (WebException e)
            {
                // This path builds its report with FormatExceptionReport, not
                // ConstructErrorResponse as the sibling methods do, and does not pass the URL.
                response = FormatExceptionReport(Resources.Res_ExceptionContactingLicenseServer, e);
            }
        }

        // 
        // IsLicenseKeyRevoked
        // 
        // Description
        // -----------
        // Method to retrieve the license key revoked status on the QLM server. Returns true if revoked.
        //
        // Paramters
        // ---------
        // webServiceUrl : The QLM webservice url to connect to. This url will be obtained from the LicenseInfo class object after a
        //                 successful authentication or registration.
        //
        // activationKey : The serial number for your product. This address the serial number specified in the QLM License Keys refernces section.
        //
        public bool IsLicenseKeyRevoked(string webServiceUrl, string activationKey)
        {
            //Execute query
            string response;
            IsLicenseKeyValid(webServiceUrl, activationKey, out response);

            //Parse results into error code
            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMessage = string.Empty;
            ParseResults(response, ref licenseInfo, ref errorMessage);
            // True only when the parsed status is StatusKeyRevoked; any other status gives false.
            return licenseInfo.Status == EStatus.StatusKeyRevoked;
        }


        // 
        // CheckLicenseKeyStatus
        // 
        // Queries the license key on the QLM server and reports the server error code and error message.
        // Returns true if the key is revoked.
        //
        private bool CheckLicenseKeyStatus(string webServiceUrl, string activationKey, out EServerErrorCode errorCode, out string errorMessage)
        {
            errorMessage = string.Empty;

            string response;
            // Same query as IsLicenseKeyRevoked, but the server error code and message are also
            // handed back through the out parameters.
            IsLicenseKeyValid(webServiceUrl, activationKey, out response);

            ILicenseInfo licenseInfo = new LicenseInfo();
            ParseResults(response, ref licenseInfo, ref errorMessage);

            errorCode = licenseInfo.ServerErrorCode;
            return licenseInfo.Status == EStatus.StatusKeyRevoked;
        }


          // 
          // IsLicenseKeyActivated
          // 
          // Description
          // -----------
          // Whether the QLM license key product if activated, or whether the computer is still in the activation limit.
          //
          // Paramters
          // ---------
          // webServiceUrl : The QLM webservice url to connect to. This url will be obtained from the LicenseInfo class object after a
          //                 successful authentication or registration.
          //
          // activationKey : The serial number for your product. If not specified, the method returns false.
          // computerID : The computer ID of this computer.
          // 
          //      The return type is as follows:
          //      true : The license key is activated.
          //      false: The license key is not activated or there was an error.
          //
          // errorMsg [out] : The error message to be set in case there was an error.
        public bool IsLicenseKeyActivated(string webServiceUrl, string activationKey, string computerID, out string errorMsg)
        {
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            string validationResult = string.Empty;
            try
            {
                // Returns before encryption or any server call, so no request is sent without a
                // key.
                if (String.IsNullOrEmpty(activationKey))
                {
                    errorMsg = Resources.Res_NoActivationKey;
                    return false;
                }

                string encryptedActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    validationResult = QlmLicenseWebServiceExtensions.IsLicenseKeyActivated(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerID);
                }
                else
                {
                    validationResult = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension).IsLicenseKeyActivatedAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID).Result.response;
                }
            }
            catch (WebException e)
            {
                validationResult = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            // false is the value returned when the response cannot be read as a boolean; errorMsg
            // is set from the parse.
            return ParseBooleanResult(validationResult, Res.FuncN5400(), false, out errorMsg);
        }


          // 
          // GetRemainingActivations
          // 
          // Description
          // -----------
          // Returns the remaining available activations for the license key. This is essentially the license key multiuser or network license value
          // less the number of currently active computers.
          //
          // Paramters
          // ---------
          // webServiceUrl : The QLM webservice url to connect to. This url will be obtained from the LicenseInfo class object after a
          //                 successful authentication or registration.
          //
          // activationKey : The serial number for your product.
          //
          //      The return type is as follows:
          //      n where n >= 0 : The number of remaining activations.
          //      -1 : The there was an error. The errorMessage parameter will be set with the error message.
          //
          // errorMsg [out] : The error message to be set in case there was an error.
        public int GetRemainingActivations(string webServiceUrl, string activationKey, out string errorMsg)
        {
            string response = string.Empty;

            DisplayNagDialog();

            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                // There is no empty-key check here, unlike IsLicenseKeyValid and
                // IsLicenseKeyActivated, so the key goes straight to encryption.
                string encryptedActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetRemainingActivations(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey);
                }
                else
                {
                    response = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension).GetRemainingActivationsAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey).Result.response;
                }               
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            // -1 is the value returned when the response does not parse as an integer, matching
            // the documented error result.
            return ParseIntResult(response, Res.FuncN4108(), -1, out errorMsg);
        }

          // 
          // RevokeLicense
          // 
          // Description
          // -----------
          // Sets the LicenseInfo Revoke property to the value supplied in the revoke parameter. Whether to revoke the license
          // such that it can't be used to activate any computers
          // The key will be valid, just cannot be used to activate any further computers if revoked.
          //
          // Paramters
          // ---------
          // webServiceUrl : The QLM webservice url to connect to. This url will be obtained from the LicenseInfo class object after a
          //                 successful authentication or registration.
          //
          // activationKey : The serial number for your product.
          //
          // revoke : The revoke state to set the LicenseInfo object to. If true, key will be revoked. If false, key will not be revoked.
          //
          // response [out] : The response from the web service. This response value will always be set by this method irrespective of
          //                 success or failure. If the method has failed, then the ILicenseInfo.ServerErrorCode and ILicenseInfo.ServerErrorMessage field
          //                 will be set with the appropriate error code. You can use the Util.ParseResult method to parse the response
          //                 as an ILicenseInfo object.
        public bool RevokeLicense(string webServiceUrl, string activationKey, bool revoke, out string response)
        {
            string licenseInfoXML = string.Empty;

            // The two stored strings are the license info sent for the revoked and not revoked
            // states. The flag only picks one; UpdateLicenseInfo does the sending.
            if (revoke)
                licenseInfoXML = Res.VarS15749();
            else
                licenseInfoXML = Res.VarS15748();
            
            return UpdateLicenseInfo(webServiceUrl, activationKey, licenseInfoXML, out response);
        }


        //
        // ConfigBinding
        //
        // Description
        // -----------
        // Creates the HTTP binding used to communicate with the QLM webservice.
        //
        public System.ServiceModel.BasicHttpBinding ConfigBinding(bool https)
        {
            BasicHttpBinding httpBinding;
            if (https)
            {
                httpBinding = new(BasicHttpSecurityMode.Transport);
            }
            else
            {
                httpBinding = new(BasicHttpSecurityMode.None);
            }
            httpBinding.Name = Res.VarS15739();

            //setting timeout (default is 1 min)
            httpBinding.CloseTimeout = TimeSpan.FromMinutes(1);
            httpBinding.OpenTimeout = TimeSpan.FromMinutes(1);
            // 1800000 ms is 30 minutes and acts as a floor. Timeout 60000 keeps 30 minutes;
            // Timeout 3600000 raises both send and receive to 60 minutes.
            long receiveTimeoutSpan = 1800000;
            if (Timeout > receiveTimeoutSpan)
            {
                receiveTimeoutSpan = Timeout;
            }
            httpBinding.ReceiveTimeout = TimeSpan.FromMilliseconds(receiveTimeoutSpan);
            httpBinding.SendTimeout = TimeSpan.FromMilliseconds(receiveTimeoutSpan);

            //Max request size
            httpBinding.MaxReceivedMessageSize = 7500;
            httpBinding.ReaderQuotas.MaxStringContentLength = 7500;
            httpBinding.ReaderQuotas.MaxArrayLength = 7500;
            httpBinding.MaxBufferPoolSize = 7500;
            // Limits how many bytes the reader takes in one read, independent of the 7500 byte
            // message limit.
            httpBinding.ReaderQuotas.MaxBytesPerRead = 1024;

            httpBinding.ReaderQuotas.MaxDepth = 32;

            // 16384 caps the characters the reader stores for element and attribute names in one
            // message.
            httpBinding.ReaderQuotas.MaxNameTableCharCount = 16384;
            httpBinding.TextEncoding = Encoding.UTF8;

            //Better support proxies
            httpBinding.UseDefaultWebProxy = true;
            // With the default proxy in use, local addresses also go through it instead of being
            // sent direct.
            httpBinding.BypassProxyOnLocal = false;
            httpBinding.AllowCookies = false;

            if (https)
            {
                httpBinding.Security.Mode = BasicHttpSecurityMode.Transport;
                // Transport security gives TLS only; no client credential is sent at the HTTP
                // level.
                httpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;

            }
            return httpBinding;
        }





        // 
        // ConfigContractDescription
        // 
        // Returns the contract description of the QLM webservice.
        //
        public static ContractDescription ConfigContractDescription()
        {
            // The contract comes from the QlmServiceSoap interface, not from the client class it
            // is assigned to.
            return ContractDescription.GetContract(typeof(QlmAspService.QlmServiceSoap));
        }


        // 
        // GetServiceClient 
        //
        // Creates and initializes a QLM webservice object corresponding to the Url specified.
        //
        internal QlmLicenseLib.QlmWebService.QlmService GetServiceClient(string webServiceUrl, string guid)
        {
            // Uses this instance's enableSoapExtension setting rather than one passed by the
            // caller.
            return CreateServiceClient(webServiceUrl, guid, enableSoapExtension);
        }



        //
        // CreateServiceClient
        //
        // Creates and initializes a QLM webservice object corresponding to the Url specified.
        //
        internal QlmLicenseLib.QlmWebService.QlmService CreateServiceClient(string webServiceUrl, string guid, bool enableSoapExtension)
        {
            QlmLicenseLib.QlmWebService.QlmService qlmService;
        
            string url = GetWebServiceUrl(webServiceUrl);
            var endpoint = new EndpointAddress(url);
            // HTTPS is decided from the URL after GetWebServiceUrl, not from the string the caller
            // passed, and the comparison ignores case.
            bool https = url.ToLower().StartsWith(Res.PrefixN3930());

            qlmService = new QlmLicenseLib.QlmWebService.QlmService(ConfigBinding(https), endpoint);
            // Replaces the contract the generated client set up, so operations are described by
            // the QlmServiceSoap interface.
            qlmService.Endpoint.Contract = ConfigContractDescription();

            wsUtils.InitializeCommunication(qlmService, GUID, enableSoapExtension);

            // Thrown only after the client is built and initialized. Callers that call this inside
            // their try turn it into the same error response as a real connection failure.
            if (simulateNoConnectivity)
            {
                throw new System.Net.WebException(Res.FuncS15776());
            }

            return qlmService;
        }
    }
}
