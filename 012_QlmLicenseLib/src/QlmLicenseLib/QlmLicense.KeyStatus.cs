/*
 * Sends license-key and user-account requests to a licensing web service and turns the replies
 * into strings, booleans or counts for callers. Each network method first runs ServiceInitializer
 * and then ServiceUrlConfigurator on this instance, encrypts the email or key through wsUtils with
 * encryptionEncoding, and then picks a transport. When ConnectionChecker.CheckConnection returns
 * true it makes a REST call to the URL from EndpointResolver; otherwise it builds a SOAP client
 * with the proxy credentials and the shared soapExtension. A WebException from either path becomes
 * the response string instead of propagating. Several methods then pass that string to
 * LicenseResponseParser or an evaluator to get their return value.
 */
using System;
using System.Net;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Pushes new customer details for the account found by previousEmail, and hands the
        /// server's raw reply back in response without parsing it.
        /// </summary>
        public void UpdateUserEx4(string webServiceUrl,
            string previousEmail,
            IQlmCustomerInfo customerInfo,
            out string response)
        {
            // Assigned before any step that can throw, so the out parameter has a value on every
            // exit, including the WebException path.
            response = string.Empty;

            // Initialization and URL configuration come before encryption and the connection
            // check, in the same order as in every other network method here.
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                // Only the previous email is encrypted; the new customer fields are sent as
                // customerInfo holds them.
                string encryptedEmail = InstanceHolder381.Encrypt(wsUtils, previousEmail, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);

                // opt is built on both paths but only the SOAP Ex4 request uses it; the REST call
                // takes customerInfo directly.
                var opt = CustomerLicenseLoader.Load(this, customerInfo);

                // A true result sends the update over REST and returns at once, so the SOAP client
                // is never created.
                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    response = RestUserUpdater.UpdateUserEx4(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedEmail, customerInfo);
                    return;
                }

                var webSvc = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                try
                {
                    // The Ex4 SOAP request carries all customer data as the single opt object.
                    response = UserUpdateEx4ResponseParser.Parse(UserUpdateEx4RequestFactory.Create(webSvc, QlmWebServiceUtils.soapExtension, encryptedEmail, opt)).response;
                }
                catch (AggregateException ex)
                {
                    int hResult = ExceptionHelper.GetHResult(ex);
                    // For this one HResult the update is retried as an Ex2 request. That request
                    // sends each customer field as its own argument, read one by one from
                    // customerInfo instead of from opt.
                    if (hResult == -2146233088)
                    {
                        response = UserUpdateEx2ResponseParser.Parse(UserUpdateEx2RequestFactory.Create(webSvc, QlmWebServiceUtils.soapExtension, encryptedEmail,
                            CustomerNameMapper.Map(customerInfo), CustomerIdReader.Read(customerInfo), CustomerEmailMapper.Map(customerInfo),
                            CustomerPhoneMapper.Map(customerInfo), CustomerFaxMapper.Map(customerInfo), CustomerMobileMapper.Map(customerInfo),
                            CustomerCompanyMapper.Map(customerInfo), CustomerAddress1Mapper.Map(customerInfo), CustomerAddress2Mapper.Map(customerInfo),
                            CustomerCityMapper.Map(customerInfo), CustomerStateMapper.Map(customerInfo), CustomerZipMapper.Map(customerInfo),
                            CustomerCountryMapper.Map(customerInfo), CustomerIpMapper.Map(customerInfo), CustomerNotesMapper.Map(customerInfo),
                            CustomerAffiliateMapper.Map(customerInfo), InstanceHolder361.Read(customerInfo))).response;
                    }
                }
            }
            catch (WebException eww)
            {
                // Reached for a WebException thrown by encryption, by the REST call or by the SOAP
                // call; the handler's text becomes the response.
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), eww, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Records the consent flag for the account matching email. Returns true only when
        /// LicenseResponseParser.TryParse accepts the reply, and response keeps the raw text either
        /// way.
        /// </summary>
        public bool UpdatePrivacyConsent(string webServiceUrl, string email, bool consent, out string response)
        {
            response = string.Empty;

            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                string encryptedEmail = InstanceHolder381.Encrypt(wsUtils, email, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    response = RestPrivacyConsentUpdater.Update(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedEmail, consent);
                }
                else
                {
                    var webSvc = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    response = PrivacyConsentResponseParser.Parse(PrivacyConsentRequestFactory.Create(webSvc, QlmWebServiceUtils.soapExtension, encryptedEmail, consent)).result;
                }
            }
            catch (WebException eww)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), eww, webServiceUrl);
            }

            // The reply is parsed even when it came from the WebException handler. Only the parse
            // result matters; resp and outResponse are thrown away.
            ILicenseInfo resp = LicenseInfoFactory.Create();
            string outResponse = string.Empty;

            if (LicenseResponseParser.TryParse(this, response, ref resp, ref outResponse))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shorthand that goes through UserDeleter.DeleteUserEx with deleteUserAccount fixed to
        /// false.
        /// </summary>
        public bool DeleteUser(string webServiceUrl, string email, out string response)
        {
            return UserDeleter.DeleteUserEx(this, webServiceUrl, email, false, out response);
        }

        /// <summary>
        /// Deletes the user found by email and passes deleteUserAccount on to whichever transport
        /// is used. Its return value follows the same TryParse rule as UpdatePrivacyConsent.
        /// </summary>
        public bool DeleteUserEx(string webServiceUrl, string email, bool deleteUserAccount, out string response)
        {
            response = string.Empty;

            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                // Unlike the other methods here, the email is encrypted with the value from
                // AdminKeyReader instead of InstanceHolder380.GetEncoding.
                string encryptedEmail = InstanceHolder381.Encrypt(wsUtils, email, AdminKeyReader.Read(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    response = RestUserDeleter.Delete(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedEmail, deleteUserAccount);
                }
                else
                {
                    var webSvc = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    response = DeleteUserResponseParser.Parse(DeleteUserRequestFactory.Create(webSvc, QlmWebServiceUtils.soapExtension, encryptedEmail, deleteUserAccount)).result;
                }
            }
            catch (WebException eww)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), eww, webServiceUrl);
            }

            ILicenseInfo resp = LicenseInfoFactory.Create();
            string outResponse = string.Empty;

            if (LicenseResponseParser.TryParse(this, response, ref resp, ref outResponse))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks the server whether activationKey is valid and returns the reply in response without
        /// parsing it.
        /// </summary>
        public void IsLicenseKeyValid(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;

            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                // A null or empty key exits before encryption or any network traffic.
                if (StringHelper.IsNullOrEmpty(activationKey))
                {
                    ServerErrorFormatter.Format(LicenseKeyMessages.GetMissingKeyMessage(), null, webServiceUrl, EServerErrorCode.License_MissingArgument);
                    return;
                }

                string encryptedKey = InstanceHolder381.Encrypt(wsUtils, activationKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    response = RestLicenseKeyValidator.Validate(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey);
                    return;
                }
                var webSvc = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                response = ValidateKeyResponseParser.Parse(ValidateKeyRequestFactory.Create(webSvc, QlmWebServiceUtils.soapExtension, encryptedKey)).response;
            }
            catch (WebException eww)
            {
                // This method formats the WebException with WebExceptionFormatter, which is given
                // neither this instance nor the service URL, unlike the handler used elsewhere.
                response = WebExceptionFormatter.Format(ErrorContextProvider.GetErrorContext(), eww);
                return;
            }
        }

        /// <summary>
        /// Treats a key as revoked when its validity reply resolves to ReturnStatus.Error. The
        /// query goes through LicenseKeyValidator.IsLicenseKeyValid and is then parsed here.
        /// </summary>
        public bool IsLicenseKeyRevoked(string webServiceUrl, string activationKey)
        {
            string response;
            LicenseKeyValidator.IsLicenseKeyValid(this, webServiceUrl, activationKey, out response);

            ILicenseInfo resp = LicenseInfoFactory.Create();
            string outResponse = string.Empty;

            if (LicenseResponseParser.TryParse(this, response, ref resp, ref outResponse) &&
                InstanceHolder394.GetReturnStatus(resp) == ReturnStatus.Error)
            {
                return true;
            }

            // When TryParse fails, the answer still comes from the status that resp holds after
            // the attempt.
            return InstanceHolder394.GetReturnStatus(resp) == ReturnStatus.Error;
        }

        /// <summary>
        /// Runs the same validity query and parse as IsLicenseKeyRevoked, but also maps resp to an
        /// EServerErrorCode and collects the parser's message in errorMessage. A true result means
        /// the status is Error, so true reports a failure.
        /// </summary>
        private bool ValidateLicense2(string webServiceUrl, string activationKey, out EServerErrorCode errorCode, out string errorMessage)
        {
            errorMessage = string.Empty;

            string response;
            LicenseKeyValidator.IsLicenseKeyValid(this, webServiceUrl, activationKey, out response);

            ILicenseInfo resp = LicenseInfoFactory.Create();

            if (LicenseResponseParser.TryParse(this, response, ref resp, ref errorMessage))
            {
                errorCode = ReturnStatusMapper.ToServerErrorCode(resp);
                return InstanceHolder394.GetReturnStatus(resp) == ReturnStatus.Error;
            }

            bool isError = InstanceHolder394.GetReturnStatus(resp) == ReturnStatus.Error;
            errorCode = ReturnStatusMapper.ToServerErrorCode(resp);
            return isError;
        }

        /// <summary>
        /// Checks whether activationKey is activated on computerID, with errorMsg holding the
        /// explanation produced by the evaluator or the empty-key message.
        /// </summary>
        public bool IsLicenseKeyActivated(string webServiceUrl, string activationKey, string computerID, out string errorMsg)
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            string response = string.Empty;
            try
            {
                // A missing key gives false with a message and no network call. This is the only
                // return that skips the evaluator.
                if (StringHelper.IsNullOrEmpty(activationKey))
                {
                    errorMsg = LicenseKeyMessages.GetMissingKeyMessage();
                    return false;
                }

                string encryptedKey = InstanceHolder381.Encrypt(wsUtils, activationKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    response = RestActivationChecker.Check(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey, computerID);
                }
                else
                {
                    var webSvc = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    response = ActivationCheckResponseParser.Parse(ActivationCheckRequestFactory.Create(webSvc, QlmWebServiceUtils.soapExtension, encryptedKey, computerID)).response;
                }
            }
            catch (WebException eww)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), eww, webServiceUrl);
            }

            // The boolean and errorMsg come from ActivationResultEvaluator. It gets the raw reply,
            // which may be text produced from a WebException, together with a resolved string and
            // false.
            return ActivationResultEvaluator.Evaluate(this, response, StringTable.Resolve(130499), false, out errorMsg);
        }

        /// <summary>
        /// Returns the number of activations the server reports as left for activationKey, with
        /// errorMsg set by the evaluator.
        /// </summary>
        public int GetRemainingActivations(string webServiceUrl, string activationKey, out string errorMsg)
        {
            string response = string.Empty;

            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                // Unlike IsLicenseKeyValid and IsLicenseKeyActivated, this method has no empty-key
                // check before encryption.
                string encryptedKey = InstanceHolder381.Encrypt(wsUtils, activationKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    response = RestActivationCounter.GetRemaining(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedKey);
                }
                else
                {
                    var webSvc = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    response = RemainingActivationsResponseParser.Parse(RemainingActivationsRequestFactory.Create(webSvc, QlmWebServiceUtils.soapExtension, encryptedKey)).response;
                }
            }
            catch (WebException eww)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), eww, webServiceUrl);
            }

            // RemainingActivationsEvaluator turns the reply into the count. Besides the reply, it
            // is given a resolved string and -1.
            return RemainingActivationsEvaluator.Evaluate(this, response, StringTable.Resolve(129780), -1, out errorMsg);
        }
    }
}
