/*
 * Sends single requests about users and license keys to a licensing web service and turns each
 * reply into a string, bool or int. Most methods follow one path: reset the service session,
 * configure the URL, encrypt the email or key, then send it either through a requester at a
 * resolved endpoint when ServiceAvailabilityChecker reports true, or through a SOAP client built
 * by ServiceClientFactory. A WebException becomes the response text instead of escaping. Several
 * methods then parse that text with LicenseInfoParser to produce their result.
 */
using System;
using System.Net;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        /// <summary>
        /// Sends the updated customer record keyed by the encrypted previous email; the server's
        /// reply text is returned in response, which stays empty if nothing is received.
        /// </summary>
        public void UpdateUserEx4(string webServiceUrl, string previousEmail, IQlmCustomerInfo customerInfo, out string response)
        {
            response = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                // The email is encrypted before either transport is chosen, so both paths receive
                // the same ciphertext.
                string encryptedEmail = ValueEncryptor.Encrypt(wsUtils, previousEmail, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                // The conversion to the service type runs even when the requester path is taken,
                // although only the SOAP calls use serviceCustomerInfo.
                QlmAspService.QlmCustomerInfo serviceCustomerInfo = Holder512.Convert(this, customerInfo);

                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    // This path passes the original customerInfo, not the converted
                    // serviceCustomerInfo.
                    response = UserUpdateRequester.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedEmail, customerInfo);
                }
                else
                {
                    // The client gets its binding from BindingFactory and its SOAP extension
                    // setting from enableSoapExtension on this instance.
                    QlmLicenseLib.QlmWebService.QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    try
                    {
                        response = SoapResponseUnwrapper.Unwrap(SoapRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, encryptedEmail, serviceCustomerInfo)).response;
                    }
                    catch (AggregateException ex)
                    {
                        // Older servers do not know the structured call; fall back to the flat parameter list.
                        if (ExceptionHelper.GetHResult(ex) == -2146233088)
                        {
                            // The same record is sent field by field, each value read from
                            // customerInfo by its own Get call, with the encoded record as the
                            // last argument. An AggregateException whose HResult differs is caught
                            // by the enclosing block and leaves response empty.
                            response = Holder538.Unwrap(Holder537.Build(service, QlmWebServiceUtils.soapExtension, encryptedEmail,
                                Holder516.Get(customerInfo),
                                Holder508.Get(customerInfo),
                                Holder517.Get(customerInfo),
                                Holder518.Get(customerInfo),
                                Holder519.Get(customerInfo),
                                Holder520.Get(customerInfo),
                                Holder521.Get(customerInfo),
                                Holder522.Get(customerInfo),
                                Holder523.Get(customerInfo),
                                Holder524.Get(customerInfo),
                                Holder525.Get(customerInfo),
                                Holder526.Get(customerInfo),
                                Holder527.Get(customerInfo),
                                Holder528.Get(customerInfo),
                                Holder529.Get(customerInfo),
                                Holder530.Get(customerInfo),
                                CustomerInfoEncoder.Encode(customerInfo))).response;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                // The handler gets this instance, an error context and the URL, and its text
                // replaces whatever response held.
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Records the consent flag for the encrypted email and returns whether LicenseInfoParser
        /// accepts the reply.
        /// </summary>
        public bool UpdatePrivacyConsent(string webServiceUrl, string email, bool consent, out string response)
        {
            response = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                string encryptedEmail = ValueEncryptor.Encrypt(wsUtils, email, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    response = PrivacyConsentRequester.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedEmail, consent);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    // The SOAP reply's result member is read here, whereas the key-validation and
                    // activation calls read a member named response.
                    response = PrivacyConsentSoapUnwrapper.Unwrap(PrivacyConsentSoapBuilder.Build(service, QlmWebServiceUtils.soapExtension, encryptedEmail, consent)).result;
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), ex, webServiceUrl);
            }

            // The parse runs after the try block, so it also sees error text produced by the
            // WebException handler. The parsed licenseInfo and errorMessage are local and dropped,
            // and only the bool reaches the caller.
            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            string errorMessage = string.Empty;
            return LicenseInfoParser.Parse(this, response, ref licenseInfo, ref errorMessage);
        }

        /// <summary>
        /// Delegates the whole exchange to UserDeletionRequester with false for the flag that
        /// DeleteUserEx takes as deleteUserAccount; no session reset or URL setup is done here.
        /// </summary>
        public bool DeleteUser(string webServiceUrl, string email, out string response)
        {
            response = string.Empty;
            return UserDeletionRequester.Delete(this, webServiceUrl, email, false, ref response);
        }

        /// <summary>
        /// Same request pattern as UpdatePrivacyConsent, carrying deleteUserAccount to the server
        /// and returning LicenseInfoParser's verdict on the reply.
        /// </summary>
        public bool DeleteUserEx(string webServiceUrl, string email, bool deleteUserAccount, out string response)
        {
            response = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                // Uses EncryptionKeyProvider2 for the key, unlike the other methods in this part
                // of the class, which use EncryptionKeyProvider.
                string encryptedEmail = ValueEncryptor.Encrypt(wsUtils, email, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    response = UserDeletionExRequester.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedEmail, deleteUserAccount);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    response = UserDeletionExSoapUnwrapper.Unwrap(UserDeletionExSoapBuilder.Build(service, QlmWebServiceUtils.soapExtension, encryptedEmail, deleteUserAccount)).result;
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            string errorMessage = string.Empty;
            return LicenseInfoParser.Parse(this, response, ref licenseInfo, ref errorMessage);
        }

        /// <summary>
        /// Returns the server's raw validation reply in response, without parsing it.
        /// </summary>
        public void IsLicenseKeyValid(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                // An empty key stops here before any encryption or network call;
                // ErrorMessageResolver's result is not stored, so response stays empty.
                if (StringChecks.IsNullOrEmpty(activationKey))
                {
                    ErrorMessageResolver.Resolve(ComputerKeyMessageProvider.GetMessage(), null, webServiceUrl, EServerErrorCode.License_MissingArgument);
                    return;
                }

                string encryptedKey = ValueEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    response = KeyValidationRequester.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedKey);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    response = KeyValidationSoapUnwrapper.Unwrap(KeyValidationSoapBuilder.Build(service, QlmWebServiceUtils.soapExtension, encryptedKey)).response;
                }
            }
            catch (WebException ex)
            {
                // Unlike the other methods, a WebException here is turned into text by
                // ExceptionWrapper.Wrap, which receives neither this instance nor the URL.
                response = ExceptionWrapper.Wrap(ErrorContextProvider.Get(), ex);
            }
        }

        /// <summary>
        /// Returns true when the parsed reply to the revocation request has status Error, so a
        /// reply that fails to parse into another status also reads as revoked.
        /// </summary>
        public bool IsLicenseKeyRevoked(string webServiceUrl, string activationKey)
        {
            // Starts as null and is filled through ref by LicenseRevocationRequester, which does
            // the whole network exchange.
            string response = null;
            LicenseRevocationRequester.Request(this, webServiceUrl, activationKey, ref response);

            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            string errorMessage = string.Empty;
            // The parse result is ignored; only the status read from licenseInfo decides the
            // return value.
            LicenseInfoParser.Parse(this, response, ref licenseInfo, ref errorMessage);

            return LicenseStatusReader2.GetStatus(licenseInfo) == ReturnStatus.Error;
        }

        /// <summary>
        /// Does the same as IsLicenseKeyRevoked but also reports the parser's message and the error
        /// code read from the parsed licenseInfo.
        /// </summary>
        private bool CheckLicenseKeyRevoked(string webServiceUrl, string activationKey, out EServerErrorCode errorCode, out string errorMessage)
        {
            errorMessage = string.Empty;

            string response = null;
            LicenseRevocationRequester.Request(this, webServiceUrl, activationKey, ref response);

            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            LicenseInfoParser.Parse(this, response, ref licenseInfo, ref errorMessage);

            // The code is read whether or not the status is Error, so callers should look at it
            // together with the return value.
            errorCode = LicenseErrorReader.GetErrorCode(licenseInfo);
            return LicenseStatusReader2.GetStatus(licenseInfo) == ReturnStatus.Error;
        }

        /// <summary>
        /// Asks whether activationKey is activated for computerID; a failure message comes back
        /// through errorMsg.
        /// </summary>
        public bool IsLicenseKeyActivated(string webServiceUrl, string activationKey, string computerID, out string errorMsg)
        {
            errorMsg = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            string response = string.Empty;
            try
            {
                // An empty key returns false with a message and sends nothing.
                if (StringChecks.IsNullOrEmpty(activationKey))
                {
                    errorMsg = ComputerKeyMessageProvider.GetMessage();
                    return false;
                }

                string encryptedKey = ValueEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    response = ActivationRequester.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedKey, computerID);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    response = ActivationSoapUnwrapper.Unwrap(ActivationSoapBuilder.Build(service, QlmWebServiceUtils.soapExtension, encryptedKey, computerID)).response;
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), ex, webServiceUrl);
            }

            // ActivationStatusChecker gets the reply, a string looked up by resource id, and
            // false, and it decides both the return value and errorMsg.
            return ActivationStatusChecker.Check(this, response, ResourceStringLookup.GetString(50519), false, ref errorMsg);
        }

        /// <summary>
        /// Returns the count that RemainingActivationsParser takes from the reply, which also fills
        /// errorMsg.
        /// </summary>
        public int GetRemainingActivations(string webServiceUrl, string activationKey, out string errorMsg)
        {
            errorMsg = string.Empty;
            string response = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                // Unlike IsLicenseKeyActivated, there is no empty-key check here, so the key goes
                // straight to encryption.
                string encryptedKey = ValueEncryptor.Encrypt(wsUtils, activationKey, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    response = RemainingActivationsRequester.Send(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedKey);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService service = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    response = RemainingActivationsSoapUnwrapper.Unwrap(RemainingActivationsSoapBuilder.Build(service, QlmWebServiceUtils.soapExtension, encryptedKey)).response;
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.Get(), ex, webServiceUrl);
            }

            // -1 is passed to the parser along with the reply and a resource string looked up by
            // id.
            return RemainingActivationsParser.Parse(this, response, ResourceStringLookup.GetString(49895), -1, ref errorMsg);
        }
    }
}
