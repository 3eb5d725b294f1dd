namespace QlmLicenseLib;

using System;
using System.Net;

/// <summary>
/// Provides an interface to License Server WSDL methods.
/// </summary>
public partial class QlmLicense : IQlmLicense, IDisposable
{
    /// <summary>
    /// Adds a new user in newer versions of License Server.
    /// </summary>
    /// <param name="webServiceUrl">License Server web service URL, for example: http://localhost/qlm/ws </param>
    /// <param name="customerInfo">Customer information </param>
    /// <param name="updateIfExists">Update customer information if they already exists</param>
    /// <param name="response">Holds the result of the operation, the results of QlmDataSetProcessor.Process method.</param>
    /// <returns> Returns true if successful </returns>
    /// <exception cref="WebException">A webException exception from system.net.</exception>
    /// <exception cref="ApplicationException">An application specific exception if something goes wrong, e.g. Not able to connect to the web service or invalid url</exception>
    public bool AddUserEx2(
        string webServiceUrl,
        IQlmCustomerInfo customerInfo,
        bool updateIfExists,
        out string response
    )
    {
        // Delegates to the shared add routine and always passes false for its extra flag.
        // AddUserEx3 exposes the account option directly.
        return AddUserRequestBuilder.AddUser(
            this,
            webServiceUrl,
            customerInfo,
            updateIfExists,
            false,
            out response
        );
    }

    /// <summary>
    /// Adds or updates a new user always with Email as unique key.
    /// </summary>
    /// <param name="webServiceUrl">License Server web service URL, for example: http://localhost/qlm/ws </param>
    /// <param name="customerInfo">Customer information </param>
    /// <param name="updateIfExists">Update customer information if they already exists</param>
    /// <param name="createUserAccount">For portal licenses, creates a user account when portal license is added</param>
    /// <param name="response">Holds the result of the operation, the results of QlmDataSetProcessor.Process method.</param>
    /// <returns> Returns true if successful </returns>
    /// <exception cref="WebException">A webException exception from system.net.</exception>
    /// <exception cref="ApplicationException">An application specific exception if something goes wrong, e.g. Not able to connect to the web service or invalid url</exception>
    public bool AddUserEx3(
        string webServiceUrl,
        IQlmCustomerInfo customerInfo,
        bool updateIfExists,
        bool createUserAccount,
        out string response
    )
    {
        bool Function;
        // response is cleared first so the out value is always assigned, even when no branch
        // writes it.
        response = string.Empty;
        // Initialization and URL configuration happen before the try block. Exceptions thrown here
        // are not converted into response text and reach the caller.
        ServiceInitializer.Initialize(this);
        ServiceUrlConfigurator.Configure(this, webServiceUrl);
        try
        {
            // The key is encrypted once, before the transport is chosen, so the REST and service
            // branches and the legacy retry all send the same text. The customer id is the value
            // encrypted here, with the encoding from InstanceHolder380.
            var text = InstanceHolder381.Encrypt(
                wsUtils,
                CustomerIdReader.Read(customerInfo),
                InstanceHolder380.GetEncoding(wsUtils),
                encryptionEncoding
            );
            // The transport is chosen on every call. When this returns true, the REST endpoint is
            // used and the service client is never created.
            var useRest = ConnectionChecker.CheckConnection(this, webServiceUrl);
            if (useRest)
            {
                // The encrypted key is set on the copy, not on customerInfo. The caller's object
                // is not given the key by this path, and customerInfo is still read directly by
                // the result check later.
                var restCustomerInfo = CustomerInfoCopier.Copy(customerInfo);
                LicenseRegistrar.Register(restCustomerInfo, text);
                response = AddUserResponseReader.Send(
                    this,
                    EndpointResolver.GetServiceUrl(this, webServiceUrl),
                    restCustomerInfo,
                    updateIfExists,
                    createUserAccount
                );
            }
            else
            {
                // The service branch builds its own customer object from customerInfo and gets the
                // key set on it separately. The REST copy and this object are never shared.
                var soapCustomerInfo = CustomerLicenseLoader.Load(this, customerInfo);
                LicenseSaver.Save(soapCustomerInfo, text);
                // Credentials from the proxy configuration and the enableSoapExtension setting are
                // applied when the client is created. Changing either later has no effect on this
                // call.
                var service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                try
                {
                    response = UpdateResponseReader
                        .Read(
                            UpdateRequestBuilder.Build(
                                service,
                                QlmWebServiceUtils.soapExtension,
                                soapCustomerInfo,
                                updateIfExists,
                                createUserAccount
                            )
                        )
                        .response;
                }
                catch (AggregateException aggregateException)
                {
                    // The HResult is taken from the AggregateException as a whole. Whether it
                    // reflects an inner exception depends on ExceptionHelper.
                    var hResult = ExceptionHelper.GetHResult(aggregateException);
                    // Only this exact HResult starts the legacy retry. Any other
                    // AggregateException is caught and dropped, so response stays empty and the
                    // check after the outer try decides the result.
                    var isGeneralException = hResult == -2146233088;
                    if (isGeneralException)
                    {
                        // The retry sends the same encrypted key through the older add call, with
                        // each field mapped separately. createUserAccount is not passed here, so
                        // that option has no effect when this path runs.
                        response = UserAddResponseParser
                            .Parse(
                                UserAddRequestFactory.Create(
                                    service,
                                    QlmWebServiceUtils.soapExtension,
                                    CustomerNameMapper.Map(customerInfo),
                                    text,
                                    CustomerEmailMapper.Map(customerInfo),
                                    CustomerPhoneMapper.Map(customerInfo),
                                    CustomerFaxMapper.Map(customerInfo),
                                    CustomerMobileMapper.Map(customerInfo),
                                    CustomerCompanyMapper.Map(customerInfo),
                                    CustomerAddress1Mapper.Map(customerInfo),
                                    CustomerAddress2Mapper.Map(customerInfo),
                                    CustomerCityMapper.Map(customerInfo),
                                    CustomerStateMapper.Map(customerInfo),
                                    CustomerZipMapper.Map(customerInfo),
                                    CustomerCountryMapper.Map(customerInfo),
                                    CustomerIpMapper.Map(customerInfo),
                                    CustomerNotesMapper.Map(customerInfo),
                                    CustomerAffiliateMapper.Map(customerInfo),
                                    updateIfExists,
                                    InstanceHolder361.GetPrivacyConsent(customerInfo)
                                )
                            )
                            .response;
                    }
                }
            }
        }
        catch (WebException ex)
        {
            // Network errors are not rethrown. They become response text built from the error
            // context and the URL, and the caller sees them only through response.
            response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
        }
        // This runs even when the first block turned a WebException into text. In that case the
        // error text is checked as if it were a server response, which lets the returned flag
        // reflect the failure.
        try
        {
            var message = string.Empty;
            // The return value depends only on this check of the response text. A request that
            // reached the server can still return false if the response does not pass the check.
            var isValid = LicenseStatusChecker.Check(customerInfo, response, ref message);
            if (isValid)
            {
                Function = true;
            }
            else
            {
                Function = false;
            }
        }
        catch (WebException ex)
        {
            response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
            Function = false;
        }

        // Function is assigned on every path through the checks above, so the method always
        // returns a definite result.
        return Function;
    }

    /// <summary>
    /// Update user information identified by their unique email.
    /// </summary>
    /// <param name="webServiceUrl">License Server web service URL, for example: http://localhost/qlm/ws </param>
    /// <param name="previousEmail"> Unique email of the customer that will be updated. PreviousEmail and customerEmail, may be the same or different if email address was changed</param>
    /// <param name="customerName">Updated customer name </param>
    /// <param name="customerEmail">Updated customer Email </param>
    /// <param name="customerPhone">Updated customer Phone </param>
    /// <param name="customerFax">Updated customer Fax </param>
    /// <param name="customerMobile">Updated customer Mobile </param>
    /// <param name="customerCompany">Updated customer Company </param>
    /// <param name="customerAddress1">Updated customer Address1 </param>
    /// <param name="customerAddress2">Updated customer Address2 </param>
    /// <param name="customerCity">Updated customer City </param>
    /// <param name="customerState">Updated customer State </param>
    /// <param name="customerZip">Updated customer Zip </param>
    /// <param name="customerCountry">Updated customer Country </param>
    /// <param name="customerIP">Updated customer Ip Address</param>
    /// <param name="customerNotes">Updated customer notes </param>
    /// <param name="includeInMailList">Updated customer mail list subscription </param>
    /// <param name="response">Holds the result of the operation, the results of QlmDataSetProcessor.Process method.</param>
    /// <exception cref="WebException">A webException exception from system.net.</exception>
    /// <exception cref="ApplicationException">An application specific exception if something goes wrong, e.g. Not able to connect to the web service or invalid url</exception>
    public void UpdateUser(
        string webServiceUrl,
        string previousEmail,
        string customerName,
        string customerEmail,
        string customerPhone,
        string customerFax,
        string customerMobile,
        string customerCompany,
        string customerAddress1,
        string customerAddress2,
        string customerCity,
        string customerState,
        string customerZip,
        string customerCountry,
        string customerIP,
        string customerNotes,
        bool includeInMailList,
        out string response
    )
    {
        // Passes an empty string as the extra value before response, so this overload never sends
        // one.
        UserUpdateRequester.Request(
            this,
            webServiceUrl,
            previousEmail,
            customerName,
            customerEmail,
            customerPhone,
            customerFax,
            customerMobile,
            customerCompany,
            customerAddress1,
            customerAddress2,
            customerCity,
            customerState,
            customerZip,
            customerCountry,
            customerIP,
            customerNotes,
            includeInMailList,
            string.Empty,
            out response
        );
    }

    /// <summary>
    /// Update user information identified by their unique email.
    /// </summary>
    /// <param name="webServiceUrl">License Server web service URL, for example: http://localhost/qlm/ws </param>
    /// <param name="previousEmail"> Unique email of the customer that will be updated. PreviousEmail and customerEmail, may be the same or different if email address was changed</param>
    /// <param name="customerName">Updated customer name </param>
    /// <param name="customerEmail">Updated customer Email </param>
    /// <param name="customerPhone">Updated customer Phone </param>
    /// <param name="customerFax">Updated customer Fax </param>
    /// <param name="customerMobile">Updated customer Mobile </param>
    /// <param name="customerCompany">Updated customer Company </param>
    /// <param name="customerAddress1">Updated customer Address1 </param>
    /// <param name="customerAddress2">Updated customer Address2 </param>
    /// <param name="customerCity">Updated customer City </param>
    /// <param name="customerState">Updated customer State </param>
    /// <param name="customerZip">Updated customer Zip </param>
    /// <param name="customerCountry">Updated customer Country </param>
    /// <param name="customerIP">Updated customer Ip Address</param>
    /// <param name="customerNotes">Updated customer notes </param>
    /// <param name="includeInMailList">Updated customer mail list subscription </param>
    /// <param name="affiliateID">Updated customer affiliate</param>
    /// <param name="response">Holds the result of the operation, the results of QlmDataSetProcessor.Process method.</param>
    /// <exception cref="WebException">A webException exception from system.net.</exception>
    /// <exception cref="ApplicationException">An application specific exception if something goes wrong, e.g. Not able to connect to the web service or invalid url</exception>
    public void UpdateUserEx(
        string webServiceUrl,
        string previousEmail,
        string customerName,
        string customerEmail,
        string customerPhone,
        string customerFax,
        string customerMobile,
        string customerCompany,
        string customerAddress1,
        string customerAddress2,
        string customerCity,
        string customerState,
        string customerZip,
        string customerCountry,
        string customerIP,
        string customerNotes,
        bool includeInMailList,
        string affiliateID,
        out string response
    )
    {
        // Passes false for the value that UpdateUserEx2 takes as privacyConsent.
        UserUpdateExRequester.Request(
            this,
            webServiceUrl,
            previousEmail,
            customerName,
            customerEmail,
            customerPhone,
            customerFax,
            customerMobile,
            customerCompany,
            customerAddress1,
            customerAddress2,
            customerCity,
            customerState,
            customerZip,
            customerCountry,
            customerIP,
            customerNotes,
            includeInMailList,
            affiliateID,
            false,
            out response
        );
    }

    /// <summary>
    /// Update user information identified by their unique email.
    /// </summary>
    /// <param name="webServiceUrl">License Server web service URL, for example: http://localhost/qlm/ws </param>
    /// <param name="previousEmail"> Unique email of the customer that will be updated. PreviousEmail and customerEmail, may be the same or different if email address was changed</param>
    /// <param name="customerName">Updated customer name </param>
    /// <param name="customerEmail">Updated customer Email </param>
    /// <param name="customerPhone">Updated customer Phone </param>
    /// <param name="customerFax">Updated customer Fax </param>
    /// <param name="customerMobile">Updated customer Mobile </param>
    /// <param name="customerCompany">Updated customer Company </param>
    /// <param name="customerAddress1">Updated customer Address1 </param>
    /// <param name="customerAddress2">Updated customer Address2 </param>
    /// <param name="customerCity">Updated customer City </param>
    /// <param name="customerState">Updated customer State </param>
    /// <param name="customerZip">Updated customer Zip </param>
    /// <param name="customerCountry">Updated customer Country </param>
    /// <param name="customerIP">Updated customer Ip Address</param>
    /// <param name="customerNotes">Updated customer notes </param>
    /// <param name="includeInMailList">Updated customer mail list subscription </param>
    /// <param name="affiliateID">Updated customer affiliate</param>
    /// <param name="privacyConsent">Updated value indicating the customer has provided consent to the privacy policy during purchase. </param>
    /// <param name="response">Holds the result of the operation, the results of QlmDataSetProcessor.Process method.</param>
    /// <exception cref="WebException">A webException exception from system.net.</exception>
    /// <exception cref="ApplicationException">An application specific exception if something goes wrong, e.g. Not able to connect to the web service or invalid url</exception>
    public void UpdateUserEx2(
        string webServiceUrl,
        string previousEmail,
        string customerName,
        string customerEmail,
        string customerPhone,
        string customerFax,
        string customerMobile,
        string customerCompany,
        string customerAddress1,
        string customerAddress2,
        string customerCity,
        string customerState,
        string customerZip,
        string customerCountry,
        string customerIP,
        string customerNotes,
        bool includeInMailList,
        string affiliateID,
        bool privacyConsent,
        out string response
    )
    {
        response = string.Empty;
        // Initialization and URL setup happen outside the try block, so any exception they throw
        // propagates instead of becoming response text.
        ServiceInitializer.Initialize(this);
        ServiceUrlConfigurator.Configure(this, webServiceUrl);
        try
        {
            // The previous email is the value that identifies the record, so it is the only field
            // encrypted. The new email and the other fields are sent as given.
            var text = InstanceHolder381.Encrypt(wsUtils, previousEmail, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
            var useRest = ConnectionChecker.CheckConnection(this, webServiceUrl);
            if (useRest)
            {
                response = UserUpdateEx2Requester.Request(
                    this,
                    EndpointResolver.GetServiceUrl(this, webServiceUrl),
                    text,
                    customerName,
                    customerEmail,
                    customerPhone,
                    customerFax,
                    customerMobile,
                    customerCompany,
                    customerAddress1,
                    customerAddress2,
                    customerCity,
                    customerState,
                    customerZip,
                    customerCountry,
                    customerIP,
                    customerNotes,
                    includeInMailList,
                    affiliateID,
                    privacyConsent
                );
                // Returning here skips the service branch. A WebException from the REST request is
                // still caught below.
                return;
            }

            // The service client is created only when REST is not used, so proxy credentials are
            // read only on this path.
            var service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
            response = UserUpdateEx2ResponseParser
                .Parse(
                    UserUpdateEx2RequestFactory.Create(
                        service,
                        QlmWebServiceUtils.soapExtension,
                        text,
                        customerName,
                        customerEmail,
                        customerPhone,
                        customerFax,
                        customerMobile,
                        customerCompany,
                        customerAddress1,
                        customerAddress2,
                        customerCity,
                        customerState,
                        customerZip,
                        customerCountry,
                        customerIP,
                        customerNotes,
                        includeInMailList,
                        affiliateID,
                        privacyConsent
                    )
                )
                .response;
            // This return is placed inside the try, so the WebException handler below runs only
            // when a request fails.
            return;
        }
        catch (WebException ex)
        {
            response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
        }
    }

    /// <summary>
    /// Update user information identified by their unique email.
    /// </summary>
    /// <param name="webServiceUrl">License Server web service URL, for example: http://localhost/qlm/ws </param>
    /// <param name="previousEmail"> Unique email of the customer that will be updated. PreviousEmail and customerEmail, may be the same or different if email address was changed</param>
    /// <param name="customerInfo">Customer information </param>
    /// <param name="response">Holds the result of the operation, the results of QlmDataSetProcessor.Process method.</param>
    /// <exception cref="WebException">A webException exception from system.net.</exception>
    /// <exception cref="ApplicationException">An application specific exception if something goes wrong, e.g. Not able to connect to the web service or invalid url</exception>
    public void UpdateUserEx3(
        string webServiceUrl,
        string previousEmail,
        IQlmCustomerInfo customerInfo,
        out string response
    )
    {
        response = string.Empty;
        // Same setup order as the other update methods: initialize, configure the URL, then
        // encrypt inside the try block.
        ServiceInitializer.Initialize(this);
        ServiceUrlConfigurator.Configure(this, webServiceUrl);
        try
        {
            // As in UpdateUserEx2, only previousEmail is encrypted. The customer's current id and
            // email come from customerInfo and are sent without encryption.
            var text = InstanceHolder381.Encrypt(wsUtils, previousEmail, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);
            var useRest = ConnectionChecker.CheckConnection(this, webServiceUrl);
            if (useRest)
            {
                // Unlike UpdateUserEx2, this request also sends the customer id and the options
                // read from customerInfo.
                response = UserUpdateEx3Requester.Request(
                    this,
                    EndpointResolver.GetServiceUrl(this, webServiceUrl),
                    text,
                    CustomerNameMapper.Map(customerInfo),
                    CustomerIdReader.Read(customerInfo),
                    CustomerEmailMapper.Map(customerInfo),
                    CustomerPhoneMapper.Map(customerInfo),
                    CustomerFaxMapper.Map(customerInfo),
                    CustomerMobileMapper.Map(customerInfo),
                    CustomerCompanyMapper.Map(customerInfo),
                    CustomerAddress1Mapper.Map(customerInfo),
                    CustomerAddress2Mapper.Map(customerInfo),
                    CustomerCityMapper.Map(customerInfo),
                    CustomerStateMapper.Map(customerInfo),
                    CustomerZipMapper.Map(customerInfo),
                    CustomerCountryMapper.Map(customerInfo),
                    CustomerIpMapper.Map(customerInfo),
                    CustomerNotesMapper.Map(customerInfo),
                    CustomerAffiliateMapper.Map(customerInfo),
                    InstanceHolder361.GetPrivacyConsent(customerInfo),
                    CustomerOptionsMapper.Map(CustomerOptionsReader.Unwrap(customerInfo))
                );
                return;
            }

            var service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
            try
            {
                // The Ex3 service request is tried first. The catch below lets it fall back to the
                // Ex2 request.
                response = UserUpdateEx3ResponseParser
                    .Parse(
                        UserUpdateEx3RequestFactory.Create(
                            service,
                            QlmWebServiceUtils.soapExtension,
                            text,
                            CustomerNameMapper.Map(customerInfo),
                            CustomerIdReader.Read(customerInfo),
                            CustomerEmailMapper.Map(customerInfo),
                            CustomerPhoneMapper.Map(customerInfo),
                            CustomerFaxMapper.Map(customerInfo),
                            CustomerMobileMapper.Map(customerInfo),
                            CustomerCompanyMapper.Map(customerInfo),
                            CustomerAddress1Mapper.Map(customerInfo),
                            CustomerAddress2Mapper.Map(customerInfo),
                            CustomerCityMapper.Map(customerInfo),
                            CustomerStateMapper.Map(customerInfo),
                            CustomerZipMapper.Map(customerInfo),
                            CustomerCountryMapper.Map(customerInfo),
                            CustomerIpMapper.Map(customerInfo),
                            CustomerNotesMapper.Map(customerInfo),
                            CustomerAffiliateMapper.Map(customerInfo),
                            InstanceHolder361.GetPrivacyConsent(customerInfo),
                            CustomerOptionsMapper.Map(CustomerOptionsReader.Unwrap(customerInfo))
                        )
                    )
                    .response;
                return;
            }
            catch (AggregateException aggregateException)
            {
                var hResult = ExceptionHelper.GetHResult(aggregateException);
                // As in AddUserEx3, only this HResult leads to the fallback. Other
                // AggregateException values are caught and ignored, and the method ends with
                // response still empty.
                var isGeneralException = hResult == -2146233088;
                if (isGeneralException)
                {
                    // The fallback uses the Ex2 request, which has no options argument. The value
                    // from CustomerOptionsReader is therefore not sent on this path, while every
                    // other field and the encrypted previous email are sent.
                    response = UserUpdateEx2ResponseParser
                        .Parse(
                            UserUpdateEx2RequestFactory.Create(
                                service,
                                QlmWebServiceUtils.soapExtension,
                                text,
                                CustomerNameMapper.Map(customerInfo),
                                CustomerIdReader.Read(customerInfo),
                                CustomerEmailMapper.Map(customerInfo),
                                CustomerPhoneMapper.Map(customerInfo),
                                CustomerFaxMapper.Map(customerInfo),
                                CustomerMobileMapper.Map(customerInfo),
                                CustomerCompanyMapper.Map(customerInfo),
                                CustomerAddress1Mapper.Map(customerInfo),
                                CustomerAddress2Mapper.Map(customerInfo),
                                CustomerCityMapper.Map(customerInfo),
                                CustomerStateMapper.Map(customerInfo),
                                CustomerZipMapper.Map(customerInfo),
                                CustomerCountryMapper.Map(customerInfo),
                                CustomerIpMapper.Map(customerInfo),
                                CustomerNotesMapper.Map(customerInfo),
                                CustomerAffiliateMapper.Map(customerInfo),
                                InstanceHolder361.GetPrivacyConsent(customerInfo)
                            )
                        )
                        .response;
                    return;
                }
            }
        }
        catch (WebException ex)
        {
            // Failures from both the Ex3 request and its fallback end up here as response text.
            // Nothing is returned to signal success or failure.
            response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
        }
    }

    /// <summary>
    /// Add organization.
    /// </summary>
    /// <param name="webServiceUrl">License Server web service URL, for example: http://localhost/qlm/ws </param>
    /// <param name="orgInfo">Organization info.</param>
    /// <param name="response">Holds the result of the operation, the results of QlmDataSetProcessor.Process method.</param>
    /// <returns> Returns true if successful </returns>
    /// <exception cref="WebException">A webException exception from system.net.</exception>
    /// <exception cref="ApplicationException">An application specific exception if something goes wrong, e.g. Not able to connect to the web service or invalid url</exception>
    public bool AddOrganization(
        string webServiceUrl,
        IQlmOrganizationInfo orgInfo,
        out string response
    )
    {
        bool Function;
        response = string.Empty;
        ServiceInitializer.Initialize(this);
        // Organisation calls configure the endpoint with OrganizationEndpointConfigurer instead of
        // ServiceUrlConfigurator, which the user methods use.
        OrganizationEndpointConfigurer.Configure(this, webServiceUrl);
        try
        {
            var serviceOrgInfo = OrganizationInfoConverter.Convert(orgInfo);
            // Organisations encrypt their key with the value from AdminKeyReader, not with the
            // encoding used for users.
            var text = InstanceHolder381.Encrypt(
                wsUtils,
                OrganizationKeyMapper.Map(orgInfo),
                AdminKeyReader.Read(wsUtils),
                encryptionEncoding
            );
            // The key is set on serviceOrgInfo before the transport check. serviceOrgInfo is used
            // only by the service branch, but it is filled on every call.
            OrganizationLicenseRegistrar.Register(serviceOrgInfo, text);
            var useRest = ConnectionChecker.CheckConnection(this, webServiceUrl);
            if (useRest)
            {
                var restOrgInfo = OrganizationInfoMapper.Map(orgInfo);
                // The REST object is built separately from orgInfo and gets the same encrypted
                // text, so both transports send matching keys.
                OrganizationCodeSetter.Set(restOrgInfo, text);
                response = AddOrganizationResponder.Send(
                    this,
                    EndpointResolver.GetServiceUrl(this, webServiceUrl),
                    restOrgInfo
                );
            }
            else
            {
                var qs = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                // The service branch sends serviceOrgInfo, which already carries the encrypted
                // key.
                response = AddOrganizationResponseParser.Parse(AddOrganizationRequestFactory.Create(qs, QlmWebServiceUtils.soapExtension, serviceOrgInfo)).response;
            }
        }
        catch (WebException ex)
        {
            // A failure here leaves response as error text, and the parse below then decides the
            // returned flag.
            response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
        }

        // As in AddUserEx3, this also runs after a handled WebException, so handled error text is
        // parsed here like a normal response.
        try
        {
            var str = string.Empty;
            ILicenseInfo? licenseInfo = LicenseInfoFactory.Create();
            // licenseInfo is passed by reference, and the id read below comes from whatever the
            // parser leaves in it.
            var parsed = LicenseResponseParser.Parse(this, response, ref licenseInfo, ref str);
            if (parsed)
            {
                // A value of -1 leaves orgInfo unchanged. Any other value is written back into
                // orgInfo, so the caller can read the id taken from the response.
                if (LicenseIdReader.Read(licenseInfo) != -1)
                {
                    // The id is read a second time here instead of being kept from the comparison
                    // above. Both reads use the same licenseInfo.
                    OrganizationIdSetter.Set(orgInfo, LicenseIdReader.Read(licenseInfo));
                }
                Function = true;
            }
            else
            {
                Function = false;
            }
        }
        catch (WebException ex)
        {
            response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
            Function = false;
        }

        return Function;
    }

    /// <summary>
    /// Update  organization.
    /// </summary>
    /// <param name="webServiceUrl">License Server web service URL, for example: http://localhost/qlm/ws </param>
    /// <param name="orgInfo">Organization info.</param>
    /// <param name="response">Holds the result of the operation, the results of QlmDataSetProcessor.Process method.</param>
    /// <returns> Returns true if successful </returns>
    /// <exception cref="WebException">A webException exception from system.net.</exception>
    /// <exception cref="ApplicationException">An application specific exception if something goes wrong, e.g. Not able to connect to the web service or invalid url</exception>
    public bool UpdateOrganization(
        string webServiceUrl,
        IQlmOrganizationInfo orgInfo,
        out string response
    )
    {
        bool Function;
        response = string.Empty;
        ServiceInitializer.Initialize(this);
        OrganizationEndpointConfigurer.Configure(this, webServiceUrl);
        try
        {
            var serviceOrgInfo = OrganizationInfoConverter.Convert(orgInfo);
            var text = InstanceHolder381.Encrypt(
                wsUtils,
                OrganizationKeyMapper.Map(orgInfo),
                AdminKeyReader.Read(wsUtils),
                encryptionEncoding
            );
            // Same ordering as AddOrganization: the key is encrypted and placed on serviceOrgInfo
            // before the transport is chosen.
            OrganizationLicenseRegistrar.Register(serviceOrgInfo, text);
            var useRest = ConnectionChecker.CheckConnection(this, webServiceUrl);
            if (useRest)
            {
                var restOrgInfo = OrganizationInfoMapper.Map(orgInfo);
                OrganizationCodeSetter.Set(restOrgInfo, text);
                response = UpdateOrganizationResponder.Send(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), restOrgInfo);
            }
            else
            {
                var qs = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                response = UpdateOrganizationResponseParser.Parse(UpdateOrganizationRequestFactory.Create(qs, QlmWebServiceUtils.soapExtension, serviceOrgInfo)).response;
            }
        }
        catch (WebException ex)
        {
            response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
        }

        try
        {
            var str = string.Empty;
            ILicenseInfo? licenseInfo = LicenseInfoFactory.Create();
            // Only the parse result matters here. Unlike AddOrganization, no id is copied back
            // into orgInfo.
            var parsed = LicenseResponseParser.Parse(this, response, ref licenseInfo, ref str);
            if (!parsed)
            {
                Function = false;
            }
            else
            {
                Function = true;
            }
        }
        catch (WebException ex)
        {
            // A WebException raised while parsing replaces response with error text and forces a
            // false result.
            response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
            Function = false;
        }

        return Function;
    }
}
