/*
 * Sends license and customer requests to a remote license service and turns the replies into plain
 * results for the caller. Most public methods follow the same pattern: start a session, bind the
 * service URL, encrypt the key or email argument, then send it by one of two routes. The route is
 * chosen by ServiceAvailabilityChecker. When it returns true, a direct request builder is used;
 * otherwise a QlmWebService SOAP client is built and called. A WebException is caught and turned
 * into an error string that stands in for the reply, so later parsing sees one string either way.
 * The methods share the instance fields wsUtils, encryptionEncoding and enableSoapExtension.
 */
namespace QlmLicenseLib
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Security.Cryptography;
    using System.ServiceModel;
    using System.Xml.Serialization;

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Fetches the key's state and parses it into a new ILicenseInfo. It returns true when the
        /// resolved status is ReturnStatus.Error. Both branches read err and the status from the
        /// same tempLicInfo. A failed parse therefore still yields values, taken from whatever the
        /// created info holds, and messageString carries the parser's message.
        /// </summary>
        private bool TryValidateLicense(string webServiceUrl, string activationKey, out EServerErrorCode err, out string messageString)
        {
            messageString = string.Empty;
            string response = null;
            // response starts as null and is filled by ref, so the parser may receive null if
            // Fetch leaves it unset.
            LicenseStateWriter2.Fetch(this, webServiceUrl, activationKey, ref response);

            ILicenseInfo tempLicInfo = LicenseInfoFactory.Create();
            bool parsed = LicenseResponseParser.TryParse(this, response, ref tempLicInfo, ref messageString);

            if (parsed)
            {
                err = ErrorCodeReader.GetErrorCode(tempLicInfo);
                return ReturnStatusResolver.GetStatus(tempLicInfo) == ReturnStatus.Error;
            }

            bool ret = ReturnStatusResolver.GetStatus(tempLicInfo) == ReturnStatus.Error;
            err = ErrorCodeReader.GetErrorCode(tempLicInfo);

            return ret;
        }
        /// <summary>
        /// Has no return value: the service reply, or the text built from a WebException, is handed
        /// back only through response.
        /// </summary>
        public void UpdateUserEx4(string webServiceUrl, string previousEmail, IQlmCustomerInfo customerInfo, out string response)
        {
            response = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);

            try
            {
                // The previous email is encrypted with the computer key before either route is
                // taken, so both routes send the same ciphertext.
                string encryptedPreviousEmail = ActivationKeyEncryptor.Encrypt(wsUtils, previousEmail, ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);
                // Mapping happens before the route is chosen. The direct route still sends the
                // original customerInfo, and only the SOAP route uses convertedCustomerInfo.
                QlmAspService.QlmCustomerInfo convertedCustomerInfo = CustomerInfoMapper.Map(this, customerInfo);
                bool UseWebService = ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl);
                if (UseWebService)
                {
                    response = UpdateUserResponseBuilder.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedPreviousEmail, customerInfo);
                }
                else
                {
                    QlmWebService.QlmService wsClient =
                        ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);

                    try
                    {
                        // The SOAP call can raise AggregateException, which is handled here rather
                        // than by the outer WebException handler.
                        response = UpdateUserResponseDecoder.Decode(UpdateUserRequestBuilder.Call(wsClient, QlmWebServiceUtils.soapExtension,
                                encryptedPreviousEmail,
                                convertedCustomerInfo))
                            .response;
                    }
                    catch (AggregateException ex)
                    {
                        int errCode = ExceptionHResultReader.GetHResult(ex);
                        // Only this single HResult value triggers the retry below. Any other
                        // AggregateException leaves response as the empty string set at the start.
                        bool parametersNotSupported = errCode == -2146233088;

                        if (parametersNotSupported)
                        {
                            // The retry uses an operation that takes every customer field as a
                            // separate argument, together with the serialized customer info,
                            // instead of one mapped object.
                            response = ResponseParser.Decode(ResponseRequestBuilder.Call(wsClient, QlmWebServiceUtils.soapExtension, encryptedPreviousEmail,
                            CustomerNameMapper.Map(customerInfo), AddressMapper.Map(customerInfo), CustomerPhoneMapper.Map(customerInfo), CountryMapper.Map(customerInfo),
                            CompanyMapper.Map(customerInfo), CompanyReader.Read(customerInfo), Address1Reader.Read(customerInfo), Address2Reader.Read(customerInfo),
                            CityReader.Read(customerInfo), CustomerStateMapper.Map(customerInfo), CustomerZipMapper.Map(customerInfo), CountryReader.Read(customerInfo),
                            CustomerIpMapper.Map(customerInfo), CustomerNotesMapper.Map(customerInfo), CustomerMailListMapper.Map(customerInfo),
                            CreatedByAffiliateReader.Read(customerInfo), CustomerInfoSerializer.Serialize(customerInfo)))
                            .response;
                        }
                    }
                }
            }
            catch (WebException webEx)
            {
                // This outer handler covers both routes and catches only WebException; other
                // exception types propagate to the caller.
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), webEx, webServiceUrl);
            }
        }
        /// <summary>
        /// The boolean reports only whether LicenseResponseParser.TryParse accepts the reply. The
        /// parsed info and its message are then discarded. Because a caught WebException also fills
        /// response, the error text goes through the same parse.
        /// </summary>
        public bool UpdatePrivacyConsent(string webServiceUrl, string email, bool consent, out string response)
        {
            response = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);

            try
            {
                // The email is encrypted with the computer key from wsUtils, as in UpdateUserEx4.
                string encryptedEmail = ActivationKeyEncryptor.Encrypt(wsUtils, email, ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);

                bool UseWebService = ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl);
                if (UseWebService)
                {
                    response = ConsentRequestBuilder.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedEmail, consent);
                }
                else
                {
                    QlmWebService.QlmService wsClient =
                        ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);

                    // This SOAP decoder reads the result member of its reply, not response.
                    response = ConsentResponseDecoder.Decode(ConsentRequestFactory.Call(wsClient, QlmWebServiceUtils.soapExtension,
                            encryptedEmail, consent))
                        .result;
                }
            }
            catch (WebException webEx)
            {
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), webEx, webServiceUrl);
            }

            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            string returnValue = string.Empty;
            if (LicenseResponseParser.TryParse(this, response, ref licenseInfo, ref returnValue))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Convenience overload that passes false for deleteUserAccount.
        /// </summary>
        public bool DeleteUser(string webServiceUrl, string email, out string response)
        {
            return DeleteUserEx(webServiceUrl, email, false, out response);
        }
        /// <summary>
        /// Follows the same send-then-parse pattern as UpdatePrivacyConsent. Its return value
        /// likewise only reflects whether the reply parses.
        /// </summary>
        public bool DeleteUserEx(string webServiceUrl, string email, bool deleteUserAccount, out string response)
        {
            response = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);

            try
            {
                // The encryption key comes from KeyEncodingProvider, not from ComputerKeyProvider
                // as in the other methods here. Changing either source changes what the service
                // receives.
                string encryptedEmail = ActivationKeyEncryptor.Encrypt(wsUtils, email, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                bool UseWebService = ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl);
                if (UseWebService)
                {
                    response = DeleteUserRequestBuilder.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedEmail, deleteUserAccount);
                }
                else
                {
                    QlmWebService.QlmService wsClient =
                        ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);

                    response = DeleteUserExResponseDecoder.Decode(DeleteUserExRequestBuilder.Call(wsClient, QlmWebServiceUtils.soapExtension,
                            encryptedEmail, deleteUserAccount))
                        .result;
                }
            }
            catch (WebException webEx)
            {
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), webEx, webServiceUrl);
            }

            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            string returnValue = string.Empty;
            if (LicenseResponseParser.TryParse(this, response, ref licenseInfo, ref returnValue))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// The outcome is returned only through response; the method itself returns nothing.
        /// </summary>
        public void IsLicenseKeyValid(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);

            try
            {
                // A missing key is reported through ErrorReporter with License_MissingArgument and
                // the URL. The method then returns before any encryption or network call, with
                // response still empty.
                if (VersionStringChecker.IsMissing(activationKey))
                {
                    ErrorReporter.Report(
                        ErrorMessageProvider.GetMessage(),
                        null,
                        webServiceUrl,
                        EServerErrorCode.License_MissingArgument);
                    return;
                }

                string encryptedActivationKey = ActivationKeyEncryptor.Encrypt(wsUtils, activationKey, ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);

                bool UseWebService = ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl);
                if (UseWebService)
                {
                    response = ActivationRequestBuilder.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedActivationKey);
                }
                else
                {
                    QlmWebService.QlmService wsClient =
                        ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);

                    response = ActivationResponseDecoder.Decode(ActivationRequestFactory.Call(wsClient, QlmWebServiceUtils.soapExtension,
                            encryptedActivationKey))
                        .response;
                }
            }
            catch (WebException webEx)
            {
                // This catch uses the global ErrorMessageBuilder overload, which takes only the
                // context and the exception. The instance and URL that the other methods pass are
                // not supplied here.
                response = global::ErrorMessageBuilder.Build(ErrorContextProvider.GetContext(), webEx);
            }
        }
        /// <summary>
        /// Does not start a session or bind the URL itself before LicenseStateWriter2.Fetch. The
        /// parse result is ignored, and true is returned only when the resolved status is
        /// ReturnStatus.Error.
        /// </summary>
        public bool IsLicenseKeyRevoked(string webServiceUrl, string activationKey)
        {
            string activationKeyActivatedResult = null;
            LicenseStateWriter2.Fetch(this, webServiceUrl, activationKey, ref activationKeyActivatedResult);

            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            string errorMessage = string.Empty;
            LicenseResponseParser.TryParse(this, activationKeyActivatedResult, ref licenseInfo, ref errorMessage);

            return ReturnStatusResolver.GetStatus(licenseInfo) == ReturnStatus.Error;
        }
        /// <summary>
        /// Sends the encrypted key together with computerID. The final answer is left to
        /// ActivationCheckHandler, which also fills errorMsg by ref.
        /// </summary>
        public bool IsLicenseKeyActivated(string webServiceUrl, string activationKey, string computerID, out string errorMsg)
        {
            errorMsg = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);

            string activationResult = string.Empty;

            try
            {
                bool argumentIsMissing = VersionStringChecker.IsMissing(activationKey);
                // A missing key returns false with a message before any request is made.
                if (argumentIsMissing)
                {
                    errorMsg = ErrorMessageProvider.GetMessage();
                    return false;
                }

                string encryptedActivationKey = ActivationKeyEncryptor.Encrypt(wsUtils, activationKey, ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);

                bool UseWebService = ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl);
                if (UseWebService)
                {
                    // computerID is sent unencrypted alongside the encrypted key on both routes.
                    activationResult = ActivationKeyRequestBuilder.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedActivationKey, computerID);
                }
                else
                {
                    QlmWebService.QlmService wsClient =
                        ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);

                    activationResult = ActivationKeyResponseDecoder.Decode(ActivationKeyRequestFactory.Call(wsClient, QlmWebServiceUtils.soapExtension,
                            encryptedActivationKey, computerID))
                        .response;
                }
            }
            catch (WebException webEx)
            {
                // On a WebException the error text becomes activationResult, so the handler below
                // still runs on it.
                activationResult = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), webEx, webServiceUrl);
            }

            // The handler receives the reply, a string looked up from resources, the value false
            // and errorMsg. Its return value is the method's result.
            return ActivationCheckHandler.Handle(this, activationResult, StringResourceLookup.Get(94705), false, ref errorMsg);
        }
        /// <summary>
        /// Unlike IsLicenseKeyValid and IsLicenseKeyActivated, this method does not check for a
        /// missing key before encrypting and sending it.
        /// </summary>
        public int GetRemainingActivations(string webServiceUrl, string activationKey, out string errorMsg)
        {
            string returnXml = string.Empty;
            errorMsg = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);

            try
            {
                string encryptedActivationKey = ActivationKeyEncryptor.Encrypt(wsUtils, activationKey, ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);

                bool UseWebService = ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl);
                if (UseWebService)
                {
                    returnXml = RemainingActivationsReader.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedActivationKey);
                }
                else
                {
                    QlmWebService.QlmService wsClient =
                        ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);

                    // The SOAP route reads the response member of the decoded reply into
                    // returnXml, the same variable the direct route fills.
                    returnXml = RemainingActivationsResponseDecoder.Decode(RemainingActivationsRequestFactory.Call(wsClient, QlmWebServiceUtils.soapExtension,
                                encryptedActivationKey))
                        .response;
                }
            }
            catch (WebException webEx)
            {
                returnXml = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), webEx, webServiceUrl);
            }

            // The count comes from RemainingActivationsHandler, which is given the reply, a
            // looked-up resource string, -1 and errorMsg by ref.
            return RemainingActivationsHandler.Handle(this, returnXml, StringResourceLookup.Get(94576), -1, ref errorMsg);
        }
    }
}
