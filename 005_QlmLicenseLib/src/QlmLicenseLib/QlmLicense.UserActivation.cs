/*
 * Sends license activation and authorization-code requests to a license web service and returns
 * the service's reply text through the out parameter response. Each public method starts a license
 * session, binds the service URL, encrypts the identifying value, then takes one of two paths: an
 * in-process call when the URL is judged local, or a SOAP client built for the remote URL. Key
 * activation goes through a chain of overloads that fill in defaults and end in
 * ActivateLicenseInternal. That method retries the remote call with two older request shapes when
 * a specific HRESULT is seen, then parses the reply and runs the success handler on activation. A
 * WebException from the service work becomes an error message in response instead of being thrown.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region "Activate licenses"

        /// <summary>
        /// Forwards with a computer type resolved from this instance. Traced to the end of the
        /// chain, this call activates with privacyConsent false, incrementActivationCount true and
        /// an empty enforceProductProperties.
        /// </summary>
        public void ActivateLicenseForUser(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, out string response)
        {
            ActivateLicenseForUserEx(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, ComputerTypeResolver.GetComputerType(this), out response);
        }

        /// <summary>
        /// Adds a caller-chosen computer type and forwards with privacyConsent set to false.
        /// </summary>
        public void ActivateLicenseForUserEx(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType, out string response)
        {
            // The callee must assign response itself because it is an out parameter, so this value
            // is always overwritten.
            response = string.Empty;
            ActivateLicenseForUserEx2(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, false, out response);
        }

        /// <summary>
        /// Adds privacy consent and forwards with incrementActivationCount set to true.
        /// </summary>
        public void ActivateLicenseForUserEx2(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, out string response)
        {
            response = string.Empty;
            ActivateLicenseForUserEx3(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, true, out response);
        }


        /// <summary>
        /// Adds the increment flag and forwards with an empty enforceProductProperties string.
        /// </summary>
        public void ActivateLicenseForUserEx3(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, out string response)
        {
            response = string.Empty;
            ActivateLicenseForUserEx4(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, incrementActivationCount, string.Empty, out response);
        }
        /// <summary>
        /// The last public overload. It passes every argument unchanged to the private
        /// implementation.
        /// </summary>
        public void ActivateLicenseForUserEx4(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, string enforceProductProperties, out string response)
        {
            ActivateLicenseInternal(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData1, affiliateID, computerType, privacyConsent, incrementActivationCount, enforceProductProperties, out response);
        }

        /// <summary>
        /// Does the key activation for all the overloads. An activation key that fails the
        /// version-string check returns an error at once, with no session started and no service
        /// called. Otherwise it sends the encrypted key locally or remotely, then parses the reply.
        /// Only WebException is caught here, so other exceptions reach the caller.
        /// </summary>
        private void ActivateLicenseInternal(string webServiceUrl, string activationKey, string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType, bool privacyConsent, bool incrementActivationCount, string enforceProductProperties, out string response)
        {
            response = string.Empty;
            bool invalidKey = VersionStringChecker.IsInvalid(activationKey);
            if (invalidKey)
            {
                // The exception argument is null because the failure comes from the last recorded
                // error, not from a web call.
                response = ErrorMessageBuilder.Build(this, LastErrorReader.ReadLastError(), null, webServiceUrl);
                return;
            }

            // The session start and the URL binding run before any encryption or service call, and
            // every later step uses the same webServiceUrl.
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);
            try
            {
                // Only the encrypted key is sent, using the computer key and the instance's
                // encryptionEncoding. The plain activationKey is kept for the success handler.
                string encryptedKey = ActivationKeyEncryptor.Encrypt(wsUtils, activationKey, ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);

                //Execute on localhost
                if (ServiceAvailabilityChecker.IsLocal(this, webServiceUrl))
                {
                    // Only the local path replaces a null computer name with an empty string. The
                    // remote calls pass the reader's result as it is.
                    string localComputerName = ComputerNameReader.Read(this);
                    if (localComputerName == null)
                    {
                        localComputerName = string.Empty;
                    }

                    // Product id and major and minor version come from this instance, not from the
                    // arguments. The endpoint is resolved from the same URL.
                    response = LocalUserActivation.Activate(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedKey, email, computerID, computerName,
                        ProductIdProvider.GetProductId(this), MajorVersionProvider.GetMajorVersion(this), MinorVersionProvider.GetMinorVersion(this),
                        qlmVersion, userData1, affiliateID, (int)computerType, privacyConsent, localComputerName, incrementActivationCount, enforceProductProperties);
                }
                else
                {
                    //Execute on a remote machine
                    QlmService client = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                    try
                    {
                        // The newest request shape, carrying enforceProductProperties. Only the
                        // response text of the result is kept.
                        response = UserActivationResponse.Read(UserActivationRequest.Send(client, QlmWebServiceUtils.soapExtension, encryptedKey, email, computerID, computerName,
                            ProductIdProvider.GetProductId(this), MajorVersionProvider.GetMajorVersion(this), MinorVersionProvider.GetMinorVersion(this),
                            qlmVersion, userData1, affiliateID, (int)computerType, privacyConsent, ComputerNameReader.Read(this), incrementActivationCount, enforceProductProperties)).response;
                    }
                    catch (AggregateException ae)
                    {
                        // The AggregateException is caught only inside the remote branch. For any
                        // HRESULT other than the one compared below, no fallback runs and response
                        // stays empty before parsing.
                        int hResult = ExceptionHResultReader.GetHResult(ae);
                        if (hResult == unchecked((int)0x80131500))
                        {
                            try
                            {
                                // First fallback: the same request without
                                // enforceProductProperties.
                                response = LegacyUserActivationResponse.Read(LegacyUserActivationRequest.Send(client, QlmWebServiceUtils.soapExtension, encryptedKey, email, computerID, computerName,
                                    ProductIdProvider.GetProductId(this), MajorVersionProvider.GetMajorVersion(this), MinorVersionProvider.GetMinorVersion(this),
                                    qlmVersion, userData1, affiliateID, (int)computerType, privacyConsent, ComputerNameReader.Read(this), incrementActivationCount)).response;
                            }
                            catch (AggregateException innerAe)
                            {
                                hResult = ExceptionHResultReader.GetHResult(innerAe);
                                // Second fallback, reached only if the legacy request fails with
                                // the same HRESULT. The basic request also drops computer type,
                                // privacy consent, the local computer name and the increment flag.
                                if (hResult == unchecked((int)0x80131500))
                                {
                                    response = BasicUserActivationResponse.Read(BasicUserActivationRequest.Send(client, QlmWebServiceUtils.soapExtension, encryptedKey, email, computerID, computerName,
                                        ProductIdProvider.GetProductId(this), MajorVersionProvider.GetMajorVersion(this), MinorVersionProvider.GetMinorVersion(this),
                                        qlmVersion, userData1, affiliateID)).response;
                                }
                            }
                        }
                    }
                }

                // li and licenseDecryptionKey are locals that TryParse fills by ref. Only its
                // boolean result is used after this point.
                ILicenseInfo li = LicenseInfoFactory.Create();
                string licenseDecryptionKey = string.Empty;
                bool activated = LicenseResponseParser.TryParse(this, response, ref li, ref licenseDecryptionKey);
                if (activated)
                {
                    string licenseInfoText = null;
                    // Runs only when the parsed reply counts as activated. It gets the plain
                    // activation key, and the licenseInfoText it may set by ref is not read
                    // afterwards.
                    ActivationSuccessHandler.Handle(this, webServiceUrl, activationKey, computerID, ref licenseInfoText);
                }
            }
            catch (WebException wce)
            {
                // A WebException from either path replaces any partial response with a
                // connection-error message built for this URL.
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetConnectionError(), wce, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Activates using a named field instead of an activation key. Only the field name is
        /// encrypted, while fieldValue is sent as given. Unlike key activation, it does not check
        /// input, retry, parse the reply or run the success handler, so response is the service's
        /// raw reply.
        /// </summary>
        public void ActivateLicenseByField(string webServiceUrl, string fieldName, string fieldValue, string email, string computerID, string computerName, string qlmVersion,
            string userData1, string affiliateID, EComputerType computerType, out string response)
        {
            // Declared outside the try block, and assigned only on the remote path.
            QlmService h;
            response = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);
            try
            {
                string encryptedFieldName = ActivationKeyEncryptor.Encrypt(wsUtils, fieldName, ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);
                //Execute on localhost
                if (ServiceAvailabilityChecker.IsLocal(this, webServiceUrl))
                {
                    response = LocalFieldActivation.Activate(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedFieldName, fieldValue, email, computerID, computerName,
                        ProductIdProvider.GetProductId(this), MajorVersionProvider.GetMajorVersion(this), MinorVersionProvider.GetMinorVersion(this),
                        qlmVersion, userData1, affiliateID, (int)computerType);
                    // Returning here skips client creation for the remote path.
                    return;
                }

                //Execute on a remote machine
                h = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                // A single request shape with no fallback, so an AggregateException from this call
                // reaches the caller.
                response = FieldActivationResponse.Read(FieldActivationRequest.Send(h, QlmWebServiceUtils.soapExtension, encryptedFieldName, fieldValue, email, computerID, computerName,
                    ProductIdProvider.GetProductId(this), MajorVersionProvider.GetMajorVersion(this), MinorVersionProvider.GetMinorVersion(this),
                    qlmVersion, userData1, affiliateID, (int)computerType)).response;
            }
            catch (WebException wce)
            {
                // Same connection-error handling as key activation.
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetConnectionError(), wce, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Request an authorization code to be sent to the email address or mobile phone number specified.
        /// </summary>
        /// <param name="email">email address</param>
        /// <param name="mobile">Specify a value only if using mobile phone as email address.</param>
        public void RequestAuthorizationCodeForActivation(string webServiceUrl, string email, string mobile, string computerID, out string response)
        {
            QlmService banana;
            response = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);
            try
            {
                // The email is encrypted before either path uses it. computerID and the product
                // and version values are sent as plain arguments.
                string encryptedEmail = ActivationKeyEncryptor.Encrypt(wsUtils, email, ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);

                //Execute on localhost
                if (ServiceAvailabilityChecker.IsLocal(this, webServiceUrl))
                {
                    // The local request also receives the mobile value and the resolved endpoint.
                    response = LocalAuthorizationCodeRequest.Request(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedEmail, mobile, computerID,
                        ProductIdProvider.GetProductId(this), MajorVersionProvider.GetMajorVersion(this), MinorVersionProvider.GetMinorVersion(this));
                    // Returning here keeps the local reply and skips the remote client.
                    return;
                }

                //Execute on a remote machine
                banana = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                // The reply's response field becomes the method result, with no parsing.
                response = AuthorizationCodeResponse.Read(AuthorizationCodeRequest.Send(banana, QlmWebServiceUtils.soapExtension, encryptedEmail, computerID,
                    ProductIdProvider.GetProductId(this), MajorVersionProvider.GetMajorVersion(this), MinorVersionProvider.GetMinorVersion(this))).response;
            }
            catch (WebException wce)
            {
                // A WebException becomes a connection-error message built for this URL, as in the
                // other methods.
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetConnectionError(), wce, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Request an authorization code to be sent to the email address or mobile phone number specified.
        /// </summary>
        /// <param name="email">email address</param>
        /// <param name="mobile">Specify a value only if using mobile phone as email address.</param>
        public void RequestAuthorizationCodeForActivationEx(string webServiceUrl, string email, string mobile, string computerID, EAuthProvider authProvider, string accessToken, out string response)
        {
            QlmService banana;
            response = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);
            try
            {
                // Same steps as the basic request, except that it also passes an authentication
                // provider and an access token.
                string encryptedEmail = ActivationKeyEncryptor.Encrypt(wsUtils, email, ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);

                //Execute on localhost
                if (ServiceAvailabilityChecker.IsLocal(this, webServiceUrl))
                {
                    // The enum authProvider is passed as its integer value, and accessToken is
                    // passed unchanged.
                    response = LocalAuthorizationCodeRequestEx.Request(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedEmail, mobile, computerID,
                        ProductIdProvider.GetProductId(this), MajorVersionProvider.GetMajorVersion(this), MinorVersionProvider.GetMinorVersion(this), (int)authProvider, accessToken);
                    return;
                }

                //Execute on a remote machine
                banana = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                // The remote request carries the same extra provider and token arguments as the
                // local one.
                response = AuthorizationCodeResponseEx.Read(AuthorizationCodeRequestEx.Send(banana, QlmWebServiceUtils.soapExtension, encryptedEmail, mobile, computerID,
                    ProductIdProvider.GetProductId(this), MajorVersionProvider.GetMajorVersion(this), MinorVersionProvider.GetMinorVersion(this), (int)authProvider, accessToken)).response;
            }
            catch (WebException wce)
            {
                // Connection failures are reported through response instead of being thrown.
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetConnectionError(), wce, webServiceUrl);
                return;
            }
        }

        /// <summary>
        /// Activates a license using an authorization code.
        /// </summary>
        public void ActivateLicenseByAuthorizationCode(string webServiceUrl, string authorizationCode, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, out string response)
        {
            response = string.Empty;
            // An empty email is passed on, which the Ex overload's documentation treats as not
            // supplied.
            ActivateLicenseByAuthorizationCodeEx(webServiceUrl, authorizationCode, computerID, computerName, qlmVersion, userData1, affiliateID, string.Empty, out response);
        }

        /// <summary>
        /// Activates a license using an authorization code.
        /// </summary>
        /// <param name="email">Optional. If provided, must match the email address the authorization code was sent to.</param>
        public void ActivateLicenseByAuthorizationCodeEx(string webServiceUrl, string authorizationCode, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, out string response)
        {
            response = string.Empty;
            // All the work, including the local or remote choice, is delegated. A fixed true flag
            // is passed, and response goes by ref so the helper can replace the empty value set
            // above.
            AuthorizationCodeActivation.Activate(this, webServiceUrl, authorizationCode, computerID, computerName, qlmVersion, userData1, affiliateID, email, true, ref response);
        }
        #endregion
    }
}
