using System;
using System.Net;
using QlmLicenseLib.QlmWebService;


namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, System.IDisposable
    {
        /// <summary>
        /// Activate a product license using an authorization code.
        /// </summary>
        /// <param name="webServiceUrl">
        /// Url of the Bratelor License Server Web Service
        /// </param>
        /// <param name="AuthorizationCode">
        /// Authorization Code
        /// </param>
        /// <param name="computerID">
        /// Unique Hardware ID of computer the product is being activated on.
        /// </param>
        /// <param name="computerName">
        /// User defined computer name. (optional)
        /// </param>
        /// <param name="qlmVersion">
        /// The version of the Bratelor License Manager used by the client application. (optional)
        /// </param>
        /// <param name="UserData1"></param>
        /// <param name="AffiliateID"></param>
        /// <param name="email"></param>
        /// <param name="incrementActivationCount">
        /// Set to false if you don't wish to increment the activation count. Only applies to licenses that don't support multiple activations.
        /// </param>
        /// <param name="response">
        /// Response from Bratelor License Server Web Service. See <see cref="QlmLicenseLib.EWebServiceResponse" /> for possible responses.
        /// </param>
        public void ActivateLicenseByAuthorizationCodeEx2(string webServiceUrl, string authorizationCode, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, bool incrementActivationCount, out string response)
        {
            // response is set before any work, so that it is already assigned if Initialize or
            // Configure throws outside the try.
            response = string.Empty;

            // Initialize and Configure run outside the try. A WebException from them reaches the
            // caller instead of being turned into a response.
            ServiceInitializer.Initialize(this);

            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                // computerType is sent only on the SOAP path. The secure call passes 0 in its
                // place.
                EComputerType computerType = ComputerTypeDetector.GetComputerType(this);

                // Only the authorization code is encrypted, using the default key and
                // this.encryptionEncoding. computerID, email and the other values are sent as
                // given.
                string encryptedAuthorizationCode = InstanceHolder381.Encrypt(this.wsUtils, authorizationCode, InstanceHolder380.GetEncoding(this.wsUtils), this.encryptionEncoding);
                // The probe decides per call between the secure endpoint and SOAP. It runs on
                // every call and is not cached here.
                bool useSecureWebServices = ConnectionChecker.CheckConnection(this, webServiceUrl);

                if (useSecureWebServices)
                {
                    // The secure call passes the caller's qlmVersion, whereas SOAP passes
                    // DefaultVersionProvider's version. A null from GetAddresses is sent as empty
                    // here but as null on SOAP.
                    response = SecureAuthorizationCodeActivator.Activate(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedAuthorizationCode, computerID, computerName, ClientIdentityProvider.GetIdentity(this), ClientVersionProvider.GetVersion(this), ClientLocaleProvider.GetLocale(this), qlmVersion, userData1, affiliateID, 0, email, NetworkAddressProvider.GetAddresses(this) ?? string.Empty, incrementActivationCount);
                }
                else
                {
                    QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), this.enableSoapExtension);
                    // Only WebException is converted into a response. Other exceptions from the
                    // call propagate to the caller.
                    response = AuthorizationCodeActivationResult.GetResult(AuthorizationCodeActivationCall.Invoke(service, QlmWebServiceUtils.soapExtension, encryptedAuthorizationCode, computerID, computerName, ClientIdentityProvider.GetIdentity(this), ClientVersionProvider.GetVersion(this), ClientLocaleProvider.GetLocale(this), DefaultVersionProvider.GetVersion(this), userData1, affiliateID, (int)computerType, email, NetworkAddressProvider.GetAddresses(this), incrementActivationCount)).response;
                }
            }
            catch (WebException e)
            {
                // The handler's text becomes the response, so callers see network failures as a
                // response string rather than as an exception.
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
            }
        }

        /// <summary>
        /// Activate a product license using basic authentication.
        /// </summary>
        /// <param name="webServiceUrl">
        /// Url of the Bratelor License Server Web Service
        /// </param>
        /// <param name="username">
        /// Username
        /// </param>
        /// <param name="password">
        /// Password
        /// </param>
        /// <param name="computerID">
        /// Unique Hardware ID of computer the product is being activated on.
        /// </param>
        /// <param name="computerName">
        /// User defined computer name. (optional)
        /// </param>
        /// <param name="qlmVersion">
        /// The version of the Bratelor License Manager used by the client application. (optional)
        /// </param>
        /// <param name="UserData1"></param>
        /// <param name="AffiliateID"></param>
        /// <param name="incrementActivationCount">
        /// Set to false if you don't wish to increment the activation count. Only applies to licenses that don't support multiple activations.
        /// </param>
        /// <param name="response">
        /// Response from Bratelor License Server Web Service. See <see cref="QlmLicenseLib.EWebServiceResponse" /> for possible responses.
        /// </param>
        public void ActivateLicenseByBasicAuthentication(string webServiceUrl, string username, string password, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, bool incrementActivationCount, out string response)
        {
            response = string.Empty;

            ServiceInitializer.Initialize(this);

            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                EComputerType computerType = ComputerTypeDetector.GetComputerType(this);

                // Only the password is encrypted. The username goes in clear on both paths.
                string encryptedPassword = InstanceHolder381.Encrypt(this.wsUtils, password, InstanceHolder380.GetEncoding(this.wsUtils), this.encryptionEncoding);
                bool useSecureWebServices = ConnectionChecker.CheckConnection(this, webServiceUrl);

                if (useSecureWebServices)
                {
                    // As with the authorization-code activation, the secure path sends qlmVersion
                    // and 0 for the computer type, while SOAP sends the default version and the
                    // detected type.
                    response = SecureBasicAuthenticationActivator.Activate(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), username, encryptedPassword, computerID, computerName, ClientIdentityProvider.GetIdentity(this), ClientVersionProvider.GetVersion(this), ClientLocaleProvider.GetLocale(this), qlmVersion, userData1, affiliateID, 0, NetworkAddressProvider.GetAddresses(this) ?? string.Empty, incrementActivationCount);
                }
                else
                {
                    QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), this.enableSoapExtension);
                    response = BasicAuthenticationActivationResult.GetResult(BasicAuthenticationActivationCall.Invoke(service, QlmWebServiceUtils.soapExtension, username, encryptedPassword, computerID, computerName, ClientIdentityProvider.GetIdentity(this), ClientVersionProvider.GetVersion(this), ClientLocaleProvider.GetLocale(this), DefaultVersionProvider.GetVersion(this), userData1, affiliateID, (int)computerType, NetworkAddressProvider.GetAddresses(this), incrementActivationCount)).response;
                }
            }
            catch (WebException e)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
            }
        }

        /// <summary>
        /// Authenticate an existing license by username and password.
        /// </summary>
        /// <param name="webServiceUrl">
        /// Url of the Bratelor License Server Web Service
        /// </param>
        /// <param name="username">
        /// Username
        /// </param>
        /// <param name="password">
        /// Password
        /// </param>
        /// <param name="response">
        /// Response from Bratelor License Server Web Service.
        /// </param>
        public void AuthenticateUser(string webServiceUrl, string username, string password, out string response)
        {
            response = string.Empty;

            ServiceInitializer.Initialize(this);

            // User authentication configures the organization endpoint, not the service URL that
            // activation and release use.
            OrganizationEndpointConfigurer.Configure(this, webServiceUrl);

            try
            {
                // The password is encrypted with the default key; no override or admin key applies
                // here.
                string encryptedPassword = InstanceHolder381.Encrypt(this.wsUtils, password, InstanceHolder380.GetEncoding(this.wsUtils), this.encryptionEncoding);
                bool useSecureWebServices = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (useSecureWebServices)
                {
                    response = SecureUserAuthenticator.Authenticate(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), username, encryptedPassword);
                }
                else
                {
                    QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), this.enableSoapExtension);
                    response = UserAuthenticationResult.GetResult(UserAuthenticationCall.Invoke(service, QlmWebServiceUtils.soapExtension, username, encryptedPassword)).response;
                }
            }
            catch (WebException e)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
            }
        }

        /// <summary>
        /// Release a license from a computer.
        /// </summary>
        /// <param name="webServiceUrl">
        /// Url of the Bratelor License Server Web Service
        /// </param>
        /// <param name="activationKey">
        /// Activation Key
        /// </param>
        /// <param name="computerID">
        /// Unique Hardware ID of computer the product to be released from.
        /// </param>
        /// <param name="response">
        /// Response from Bratelor License Server Web Service. See <see cref="QlmLicenseLib.EWebServiceResponse" /> for possible responses.
        /// </param>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            // Overloads chain down to the full form with these defaults: computerKey empty,
            // logRelease true, useActivationCount false, adminMode false.
            ReleaseLicense(webServiceUrl, activationKey, computerID, String.Empty, out response);
        }

        /// <summary>
        /// Release a license from a computer.
        /// </summary>
        /// <param name="webServiceUrl">
        /// Url of the Bratelor License Server Web Service
        /// </param>
        /// <param name="activationKey">
        /// Activation Key
        /// </param>
        /// <param name="computerID">
        /// Unique Hardware ID of computer the product to be released from.
        /// </param>
        /// <param name="computerKey">
        /// Computer Key
        /// </param>
        /// <param name="response">
        /// Response from Bratelor License Server Web Service. See <see cref="QlmLicenseLib.EWebServiceResponse" /> for possible responses.
        /// </param>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, out string response)
        {
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, true, false, out response);
        }

        /// <summary>
        /// Release a license from a computer.
        /// </summary>
        /// <param name="webServiceUrl">
        /// Url of the Bratelor License Server Web Service
        /// </param>
        /// <param name="activationKey">
        /// Activation Key
        /// </param>
        /// <param name="computerID">
        /// Unique Hardware ID of computer the product to be released from.
        /// </param>
        /// <param name="computerKey">
        /// Computer Key
        /// </param>
        /// <param name="logRelease">
        /// Indicates whether to log the release event on the server.
        /// </param>
        /// <param name="response">
        /// Response from Bratelor License Server Web Service. See <see cref="QlmLicenseLib.EWebServiceResponse" /> for possible responses.
        /// </param>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, out string response)
        {
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, logRelease, false, out response);
        }

        /// <summary>
        /// Release a license from a computer.
        /// </summary>
        /// <param name="webServiceUrl">
        /// Url of the Bratelor License Server Web Service
        /// </param>
        /// <param name="activationKey">
        /// Activation Key
        /// </param>
        /// <param name="computerID">
        /// Unique Hardware ID of computer the product to be released from.
        /// </param>
        /// <param name="computerKey">
        /// Computer Key
        /// </param>
        /// <param name="logRelease">
        /// Indicates whether to log the release event on the server.
        /// </param>
        /// <param name="useActivationCount">
        /// Indicates whether the activation count is used when releasing the license.
        /// </param>
        /// <param name="response">
        /// Response from Bratelor License Server Web Service. See <see cref="QlmLicenseLib.EWebServiceResponse" /> for possible responses.
        /// </param>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, bool useActivationCount, out string response)
        {
            ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, logRelease, useActivationCount, false, out response);
        }

        /// <summary>
        /// Release a license from a computer.
        /// </summary>
        /// <param name="webServiceUrl">
        /// Url of the Bratelor License Server Web Service
        /// </param>
        /// <param name="activationKey">
        /// Activation Key
        /// </param>
        /// <param name="computerID">
        /// Unique Hardware ID of computer the product to be released from.
        /// </param>
        /// <param name="computerKey">
        /// Computer Key
        /// </param>
        /// <param name="logRelease">
        /// Indicates whether to log the release event on the server.
        /// </param>
        /// <param name="useActivationCount">
        /// Indicates whether the activation count is used when releasing the license.
        /// </param>
        /// <param name="adminMode">
        /// Indicates whether to use administration mode when logging into the web service
        /// </param>
        /// <param name="response">
        /// Response from Bratelor License Server Web Service. See <see cref="QlmLicenseLib.EWebServiceResponse" /> for possible responses.
        /// </param>
        public void ReleaseLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode, out string response)
        {
            response = string.Empty;

            ServiceInitializer.Initialize(this);

            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            try
            {
                // Key selection order is: the admin key when adminMode is set, else a non-empty
                // overrideEncryptionKey, else the default key. An override is ignored in admin
                // mode.
                string encryptionKey = InstanceHolder380.GetEncoding(this.wsUtils);
                if (adminMode)
                {
                    encryptionKey = AdminKeyReader.ReadKey(this.wsUtils);
                }
                else
                {
                    if (!StringHelper.IsNullOrEmpty(this.overrideEncryptionKey))
                    {
                        encryptionKey = this.overrideEncryptionKey;
                    }
                }
                // The activation key must be encrypted with the same key the server expects for
                // the chosen mode. A mismatched key makes the server unable to read it.
                string encryptedActivationKey = InstanceHolder381.Encrypt(this.wsUtils, activationKey, encryptionKey, this.encryptionEncoding);
                bool useSecureWebServices = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (useSecureWebServices)
                {
                    // The same resolved string from the table is sent as the first argument on
                    // every release path, secure and SOAP alike.
                    response = SecureLicenseReleaser.Release(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), StringTable.Resolve(126598), encryptedActivationKey, computerID, computerKey, logRelease, useActivationCount, adminMode);
                }
                else
                {
                    QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), this.enableSoapExtension);

                    // Only the SOAP path has this retry. The secure path passes AggregateException
                    // on to the caller, because the outer handler catches WebException only.
                    try
                    {
                        response = ReleaseLicenseExResult.GetResult(ReleaseLicenseExCall.Invoke(service, QlmWebServiceUtils.soapExtension, StringTable.Resolve(126598), encryptedActivationKey, computerID, computerKey, logRelease, useActivationCount, adminMode)).result;
                    }
                    catch (AggregateException ex)
                    {
                        int hResult = ExceptionHelper.GetHResult(ex);
                        // AggregateException with HResult -2146233088 (0x80131500, the generic
                        // COR_E_EXCEPTION value) is handled by retrying through the plain release
                        // call without useActivationCount and adminMode. Any other HResult is
                        // swallowed here and leaves response as the empty string set at the top.
                        if (hResult == -2146233088)
                        {
                            // This call sends only logRelease, so useActivationCount and adminMode
                            // are not applied when this path is taken.
                            response = ReleaseLicenseResult.GetResult(ReleaseLicenseCall.Invoke(service, QlmWebServiceUtils.soapExtension, StringTable.Resolve(126598), encryptedActivationKey, computerID, computerKey, logRelease)).result;
                        }
                    }
                }
            }
            catch (WebException e)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
            }

            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            string productVersion = string.Empty;
            string licenseType = string.Empty;
            // The parse runs even when response is empty or holds the WebException handler's text.
            // Proxy settings are cleared only when it reports a response. licenseInfo and
            // productVersion are not used after this.
            bool containsResponse = LicenseResponseParser.ContainsResponse(this, response, ref licenseInfo, ref licenseType);
            if (containsResponse)
            {
                // After a release that produced a parseable response, any stored proxy settings
                // are reset through a null value.
                if (ProxySettingsChecker.HasProxySettings(this))
                {
                    string proxySettings = null;
                    ProxySettingsCleaner.Clear(this, ref proxySettings);
                }
            }
        }

        /// <summary>
        /// Delete a license
        /// </summary>
        /// <param name="webServiceUrl">
        /// Url of the Bratelor License Server Web Service
        /// </param>
        /// <param name="activationKey">
        /// Activation Key
        /// </param>
        /// <param name="computerID">
        /// Unique Hardware ID of computer the product to be deleted from.
        /// </param>
        /// <param name="computerKey">
        /// Computer Key
        /// </param>
        /// <param name="multipleActivationsKey">
        /// Indicates whether the product license allows multiple activations.
        /// </param>
        /// <param name="historyTable">
        /// Indicates whether to delete the license from the history table.
        /// </param>
        /// <param name="response">
        /// Response from Bratelor License Server Web Service. See <see cref="QlmLicenseLib.EWebServiceResponse" /> for possible responses.
        /// </param>
        public bool DeleteLicense(string webServiceUrl, string activationKey, string computerID, string computerKey, bool multipleActivationsKey, bool historyTable, out string response)
        {
            response = string.Empty;
            bool ret = false;

            ServiceInitializer.Initialize(this);

            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            ILicenseInfo licenseInfo;
            string productVersion = string.Empty;
            string licenseType = string.Empty;
            try
            {
                // This strips every occurrence of the resolved substring from the key before
                // encryption, so the server receives the key without it.
                activationKey = SelfHolder0252.Replace(activationKey, StringTable.Resolve(125436), "");
                // Delete always encrypts with the admin key, unlike release, where the key depends
                // on adminMode and overrideEncryptionKey.
                string encryptedActivationKey = InstanceHolder381.Encrypt(this.wsUtils, activationKey, AdminKeyReader.ReadKey(this.wsUtils), this.encryptionEncoding);
                // The same resolved authorization code is used for every delete call that takes
                // one. The history-table calls do not send it.
                string authorizationCode = StringTable.Resolve(125395);
                if (historyTable)
                {
                    // Forcing this to false before the branch means a history-table delete always
                    // takes the single-key path, whatever the caller passed.
                    multipleActivationsKey = false; // when removing from history table, multipleActivationsKey must not be used.
                }
                bool useSecureWebServices = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (useSecureWebServices)
                {
                    if (!multipleActivationsKey)
                    {
                        if (historyTable)
                        {
                            response = SecureHistoryLicenseDeleter.Delete(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedActivationKey, computerID);
                        }
                        else
                        {
                            // historyTable is always false on this branch, since the enclosing
                            // branch has already sent the true case elsewhere.
                            response = SecureLicenseDeleter.Delete(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), authorizationCode, encryptedActivationKey, historyTable);
                        }
                    }
                    else
                    {
                        // historyTable is always false here, because setting historyTable forces
                        // multipleActivationsKey off.
                        response = SecureMultiUseLicenseDeleter.Delete(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), authorizationCode, encryptedActivationKey, computerID, computerKey, historyTable);
                    }
                }
                else
                {
                    QlmService service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), this.enableSoapExtension);
                    if (!multipleActivationsKey)
                    {
                        if (!historyTable)
                        {
                            // historyTable is always false here as well. It is passed only because
                            // this call takes that parameter.
                            response = LicenseDeleteResult.GetResult(LicenseDeleteCall.Invoke(service, QlmWebServiceUtils.soapExtension, authorizationCode, encryptedActivationKey, historyTable)).result;
                        }
                        else
                        {
                            response = LicenseHistoryDeleteResult.GetResult(LicenseHistoryDeleteCall.Invoke(service, QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID)).result;
                        }
                    }
                    else
                    {
                        // The computerID check exists only on the SOAP multi-use path. It returns
                        // before the parse at the end, so this method returns false with the
                        // resolved message in response. The secure multi-use path sends an empty
                        // computerID as it is.
                        if (StringHelper.IsNullOrEmpty(computerID))
                        {
                            response = StringTable.Resolve(125382);
                            return false;
                        }
                        response = MultiUseLicenseDeleteResult.GetResult(MultiUseLicenseDeleteCall.Invoke(service, QlmWebServiceUtils.soapExtension, authorizationCode, encryptedActivationKey, computerID, computerKey, historyTable)).result;
                    }
                }
            }
            catch (WebException e)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
            }

            licenseInfo = LicenseInfoFactory.Create();
            // The return value depends only on whether the response parses. An error message from
            // the server or from the WebException handler can still yield false or true depending
            // on its content.
            bool containsResponse = LicenseResponseParser.ContainsResponse(this, response, ref licenseInfo, ref licenseType);
            if (containsResponse)
            {
                ret = true;
            }
            return ret;
        }
    }
}
