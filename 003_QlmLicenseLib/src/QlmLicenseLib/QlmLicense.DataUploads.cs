using System;
using System.Net;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    /// <summary>
    /// Provides services for secure communication with a QLM License Server that reside on a server.
    /// </summary>
    /// <remarks>
    /// The Web Service supports public calls for retrieving publisher keys and license keys.
    /// To make Web Service calls that require administrator credentials (for example, adding product keys),
    /// you must reference the QlmLicense.dll library that performs encryption based on the network admin password.
    /// </remarks>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns whether admin encryption is required depending on the specfied method name.
        /// </summary>
        /// <param name="webServiceUrl">The QLM License Server URL.</param>
        /// <param name="methodName">The Qlm Web Service method name.</param>
        /// <param name="response">Returns the QLM License Server response and error.</param>
        /// <returns>True if admin encryption is required; otherwise false.</returns>
        public bool UsesAdminEncryption(string webServiceUrl, string methodName, out string response)
        {            
            string publicId = string.Empty;
            QlmService webService;

            response = string.Empty;
            // Every call resets the session before configuring the URL. The endpoint and client
            // below are then built from this call's URL rather than from state left by an earlier
            // call.
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                // This call encrypts with EncryptionKeyProvider's key, while every other call in
                // this class uses EncryptionKeyProvider2. Keep them distinct unless the server
                // side changes too.
                string qlmInput = ValueEncryptor.Encrypt(wsUtils, methodName, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                // When the availability check passes, the REST route is used. Otherwise a SOAP
                // client is built with the current binding and soap-extension setting.
                if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
                    response = AdminEncryptedResponseBuilder.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), qlmInput);
                else
                {
                    webService = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    response = AdminEncryptedResponseReader.Read(AdminEncryptedRequestBuilder.Send(webService, QlmWebServiceUtils.soapExtension, qlmInput)).results;
                }
            }
            catch (WebException ex)
            {
                // A WebException becomes response text so that parsing below still runs. Other
                // exception types are not caught here and reach the caller.
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }
            ILicenseInfo info = LicenseInfoFactory.Create();
            // Parsing works on whatever text is in the response, including an error text produced
            // from a WebException. Validate only runs on a reply that parsed.
            bool isParsed = LicenseInfoParser.Parse(this, response, ref info, ref publicId);
            if (isParsed)
                return LicenseInfoValidator.Validate(info);
            // When the reply cannot be parsed, admin encryption is assumed to be required, so
            // callers fall back to encrypting rather than sending plain input.
            return true;
        }

        /// <summary>
        /// Downloads newer resellers and maintenance affiliates to upload to other license servers.
        /// </summary>
        /// <param name="webServiceUrl">The QLM License Server URL.</param>
        /// <param name="dataSet">The XML containing the latest resellers and maintenance affiliates in a dataset.</param>
        /// <param name="response">Returns the QLM License Server response and error.</param>        
        public void DownloadECommerceProviders(string webServiceUrl, ref string dataSet, out string response)
        {
            QlmService webService;
            response = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            // This starts empty so that the decryption below still has an input when the request
            // throws a WebException.
            string eProvidersXml = string.Empty;
            try
            {
                // The key used here must match the one used to decrypt the returned providers
                // below, because both come from EncryptionKeyProvider2.
                string qlmInput = ValueEncryptor.Encrypt(wsUtils, ResourceStringLookup.Get(64340), EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
                    response = ProvidersRequestBuilder.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), qlmInput, ref eProvidersXml);
                else
                {
                    webService = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    // The request carries the current eProvidersXml, which is always empty at this
                    // point.
                    QlmAspService.DownloadECommerceProvidersRequest input = ProvidersRequestSerializer.Create(QlmWebServiceUtils.soapExtension, qlmInput, eProvidersXml);
                    QlmAspService.DownloadECommerceProvidersResponse output = ProvidersResponseReader.Read(ProvidersRequestFactory.Send(webService, input));
                    response = output.result;
                    eProvidersXml = output.eProvidersXml;
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }
            string publicId = string.Empty;
            // Decryption runs on every path, including after a caught WebException. In that case
            // eProvidersXml is still empty. The decrypted dataset is written back through dataSet,
            // and publicId is discarded.
            PayloadDecryptor.Decrypt(wsUtils, eProvidersXml, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding, ref dataSet, ref publicId);
        }


        /// <summary>
        /// Uploads resellers and maintenance affliates to the license server.
        /// </summary>
        /// <param name="webServiceUrl">The QLM License Server URL.</param>
        /// <param name="affiliatesXml">The resellers and subaffiliates dataset XML document.</param>
        /// <param name="lastAffiliateUpdate">The date of the last update.</param>
        /// <param name="output">Returns the output message.</param>
        /// <returns>True on success; otherwise false.</returns>
        public bool UploadAffiliates(string webServiceUrl, string affiliatesXml, DateTime lastAffiliateUpdate, out string output)
        {
            QlmService webService;
            output = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            string serializeOut = "";
            try
            {
                // The affiliates XML is encrypted before either route is chosen, so both routes
                // send the same ciphertext. lastAffiliateUpdate is passed unencrypted.
                string eAffiliatesXml = ValueEncryptor.Encrypt(wsUtils, affiliatesXml, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
                    serializeOut = AffiliatesRequestBuilder.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), eAffiliatesXml, lastAffiliateUpdate);
                else
                {
                    webService = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    serializeOut = AffiliatesResponseReader.Read(AffiliatesRequestFactory.Send(webService, QlmWebServiceUtils.soapExtension, eAffiliatesXml, lastAffiliateUpdate)).result;
                }
            }
            catch (WebException ex)
            {
                serializeOut = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }
            ILicenseInfo info = LicenseInfoFactory.Create();
            // The return value is the parse result. output receives the message the parser
            // extracts, or stays empty.
            return LicenseInfoParser.Parse(this, serializeOut, ref info, ref output);
        }

        /// <summary>
        /// Uploads machine properties to the QLM License Server.
        /// </summary>
        /// <param name="webServiceUrl">The QLM License Server URL.</param>
        /// <param name="propertiesXml">
        /// The computer properties XML document.
        /// </param>
        /// <param name="message">Returns the QLM License Server message.</param>
        /// <returns>True on success; otherwise false.</returns>
        public bool UploadComputerProperties(string webServiceUrl, string propertiesXml, out string message)
        {
            QlmService webService;
            message = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            string xmlOut = string.Empty;
            try
            {
                string qlmInput = ValueEncryptor.Encrypt(wsUtils, propertiesXml, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
                    xmlOut = ComputerPropertiesRequestBuilder.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), qlmInput);
                else
                {
                    webService = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    // Only the SOAP route is wrapped for AggregateException. The REST route above
                    // lets such an exception propagate.
                    try
                    {
                        xmlOut = ComputerPropertiesResponseReader.Read(ComputerPropertiesRequestFactory.Send(webService, QlmWebServiceUtils.soapExtension, qlmInput)).result;
                    }
                    catch (AggregateException aggEx)
                    {
                        // An AggregateException with this HResult becomes an error result, so
                        // parsing still runs and returns its outcome. Any other AggregateException
                        // is rethrown to the caller.
                        int hResult = ExceptionHelper.GetHResult(aggEx);
                        bool isMono = hResult == -2146233088;
                        if (isMono)
                            xmlOut = ExceptionWrapper.CreateErrorResult("", aggEx);
                        else
                            throw aggEx;
                    }
                }
            }
            catch (WebException ex)
            {
                xmlOut = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }
            ILicenseInfo info = LicenseInfoFactory.Create();
            // message receives the parsed server message. The return value tells whether parsing
            // succeeded.
            return LicenseInfoParser.Parse(this, xmlOut, ref info, ref message);
        }


        /// <summary>
        /// Uploads organizations to the QLM License Server.
        /// </summary>
        /// <param name="webServiceUrl">The QLM License Server URL.</param>
        /// <param name="orgXml">The organization dataset XML.</param>
        /// <param name="lastUpdate">The date of the latest update.</param>
        /// <param name="output">Returns the output message.</param>
        /// <returns>True on success; otherwise false.</returns>
        public bool UploadOrganizations(string webServiceUrl, string orgXml, DateTime lastUpdate, out string output)
        {
            QlmService webService;
            output = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            string serializeOut = "";
            try
            {
                // The organization XML is encrypted with the same key as the other uploads.
                // lastUpdate is sent as is on both routes.
                string eOrgXml = ValueEncryptor.Encrypt(wsUtils, orgXml, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
                    serializeOut = OrganizationsRequestBuilder.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), eOrgXml, lastUpdate);
                else
                {
                    webService = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    serializeOut = OrganizationsResponseReader.Read(OrganizationsRequestFactory.Send(webService, QlmWebServiceUtils.soapExtension, eOrgXml, lastUpdate)).result;
                }
            }
            catch (WebException ex)
            {
                serializeOut = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }
            ILicenseInfo info = LicenseInfoFactory.Create();
            return LicenseInfoParser.Parse(this, serializeOut, ref info, ref output);
        }


        /// <summary>
        /// Uploads user acounts to the QLM License Server.
        /// </summary>
        /// <param name="webServiceUrl">The QLM License Server URL.</param>
        /// <param name="userAccountsXml">The XML containing user accounts.</param>
        /// <param name="response">Returns the QLM License Server response.</param>
        /// <returns>True on success; otherwise false.</returns>
        public bool UploadUserAccounts(string webServiceUrl, string userAccountsXml, out string response)
        {
            QlmService webService;
            response = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                // The REST route sends the encrypted qlmInput.
                string qlmInput = ValueEncryptor.Encrypt(wsUtils, userAccountsXml, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
                    response = UserAccountsRequestBuilder.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), qlmInput);
                else
                {
                    webService = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    // This route also passes the encrypted qlmInput.
                    response = UserAccountsResponseReader.Read(UserAccountsRequestFactory.Send(webService, QlmWebServiceUtils.soapExtension, qlmInput)).result;
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }
            // The parsed message is dropped. Callers get the raw server text through response and
            // the parse outcome as the return value.
            string message = string.Empty;
            ILicenseInfo info = LicenseInfoFactory.Create();
            return LicenseInfoParser.Parse(this, response, ref info, ref message);
        }


        /// <summary>
        /// Unlocks a user account.
        /// </summary>
        /// <param name="webServiceUrl">The QLM License Server URL.</param>
        /// <param name="userAccount">The user account to unlock.</param>
        /// <param name="message">Returns a user account unlocked message.</param>
        /// <returns>True on success; otherwise false.</returns>
        public bool UnlockUserAccount(string webServiceUrl, string userAccount, out string message)
        {
            message = string.Empty;
            string response = string.Empty;
            QlmService webService;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                // Only the account identifier is encrypted. The reply is parsed the same way as
                // for the uploads.
                string qlmInput = ValueEncryptor.Encrypt(wsUtils, userAccount, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
                    response = UnlockAccountRequestBuilder.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), qlmInput);
                else
                {
                    webService = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    response = UnlockAccountResponseReader.Read(UnlockAccountRequestFactory.Send(webService, QlmWebServiceUtils.soapExtension, qlmInput)).result;
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }
            ILicenseInfo info = LicenseInfoFactory.Create();
            return LicenseInfoParser.Parse(this, response, ref info, ref message);
        }

        /// <summary>
        /// Creates a user account.
        /// </summary>
        /// <param name="webServiceUrl">The QLM License Server URL.</param>
        /// <param name="userAccountName">The user account name during login.</param>
        /// <param name="ua">User account to create</param>
        /// <param name="message">Returns a user account created message.</param>
        /// <returns>True on success; otherwise false.</returns>
        public bool CreateUserAccount(string webServiceUrl, string userAccountName, QlmAspService.QlmUserAccount ua, out string message)
        {
            message = string.Empty;
            string response = string.Empty;
            QlmService webService;
            ServiceSessionReset.Reset(this);
            // This call configures the URL through Holder320, not ServiceUrlConfigurator.
            Holder320.Configure(this, webServiceUrl);
            try
            {
                // Only the login name is encrypted. The ua object is handed to both routes as
                // given.
                string qlmInput = ValueEncryptor.Encrypt(wsUtils, userAccountName, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.Check(this, webServiceUrl))
                    response = CreateAccountRequestBuilder.Invoke(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), qlmInput, ua);
                else
                {
                    webService = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    response = CreateAccountResponseReader.Read(CreateAccountRequestFactory.Send(webService, QlmWebServiceUtils.soapExtension, qlmInput, ua)).result;
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }
            ILicenseInfo info = LicenseInfoFactory.Create();
            return LicenseInfoParser.Parse(this, response, ref info, ref message);
        }

    }
}
