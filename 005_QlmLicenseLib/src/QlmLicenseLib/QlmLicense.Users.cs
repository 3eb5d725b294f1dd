using System;
using System.Net;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
    /// <summary>
    /// Used to adds a new user account to the  license server. The UpdateIfExists parameter may be used 
    /// to determine if the account is to be  updated if a user with that e-mail address already exists  on the server. 
    /// It should be set to false  to generate an arror if a duplicate e-mail address 
    /// is  encountered.
    /// </summary>
    /// <param name="webServiceUrl">Location of QLM Shared Service.</param>
    /// <param name="customerInfo">Object that implements IQlmCustomerInfo</param>
    /// <param name="updateIfExists">Parameter determines if the account is to be updated if e-mail already exists</param>
    /// <param name="response">Response from QLM service</param>
    /// <returns>Returns true if Web Service is successfully invoked.</returns>
    /// <remarks>
    /// <para>Example</para>
    /// <code>
    /// IQlmCustomerInfo customerInfo = new QlmCustomerInfo();
    /// customerInfo.Email = txtEmail.Text;
    /// customerInfo.Name = txtName.Text;
    /// customerInfo.Phone = txtPhone.Text;
    /// 
    /// string response;
    /// 
    /// licenseObj.AddUserEx2(txtWebServiceUrl.Text, customerInfo, true, out response);
    /// 
    /// </code>
    /// </remarks>
    public bool AddUserEx2(string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, out string response)
    {
        // Delegates with createUserAccount set to false, so no portal account is created for a
        // non-purchaser.
        return AddUserEx3(webServiceUrl, customerInfo, updateIfExists, false, out response);
    }

    /// <summary>
    /// Used to adds a new user account to the  license server. The UpdateIfExists parameter may be used 
    /// to determine if the account is to be  updated if a user with that e-mail address already exists  on the server.  
    /// The parameter createUserAccount determines if user account should be created even if the purchaser does not purchase a license.
    /// </summary>
    /// <param name="webServiceUrl">Location of QLM Shared Service.</param>
    /// <param name="customerInfo">Object that implements IQlmCustomerInfo</param>
    /// <param name="updateIfExists">Parameter determines if the account is to be updated if e-mail already exists</param>
    /// <param name="createUserAccount">Creates user account on portal even if the cusotmer is not a purchaser</param>
    /// <param name="response">Response from QLM service</param>
    /// <returns>Returns true if Web Service is successfully invoked.</returns>
    /// <remarks>
    /// <para>Example</para>
    /// <code>
    /// IQlmCustomerInfo customerInfo = new QlmCustomerInfo();
    /// customerInfo.Email = txtEmail.Text;
    /// customerInfo.Name = txtName.Text;
    /// customerInfo.Phone = txtPhone.Text;
    ///
    /// string response;
    ///
    /// licenseObj.AddUserEx3(txtWebServiceUrl.Text, customerInfo, true, false, out response);
    ///
    /// </code>
    /// </remarks>
    public bool AddUserEx3(string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount, out string response)
    {
        bool success = false;
        response = "";

        // The authentication tag is validated before the URL is set or any request is built, so a
        // bad tag stops the call before network traffic.
        ValidateAuthenticationTag();
        SetWebServiceUrl(webServiceUrl);

        try
        {
            QlmService webService = null;

            // The e-mail is encrypted once with the authentication tag. The same value feeds both
            // paths and the older fallback call, so all of them send an identical encrypted
            // address.
            string previousEmail = wsUtils.Encrypt(customerInfo.Email, wsUtils.AuthenticationTag, encryptionEncoding);

            if (IsUsingPortalServiceWithWebApi(webServiceUrl))
            {
                // This is a direct cast, so a caller-supplied IQlmCustomerInfo of another concrete
                // type throws InvalidCastException. Only WebException is caught below, so that
                // exception reaches the caller.
                QlmCustomerInfo info = (QlmCustomerInfo)customerInfo;
                // EncryptData writes into the caller's own object, so after this call the caller
                // sees the changed data in customerInfo.
                EncryptData(info, previousEmail);

                response = AddUserWebApi(GetWebApiUrl(webServiceUrl), info, updateIfExists, createUserAccount);
            }
            else
            {
                // The SOAP path works on a converted copy, so EncryptData there does not touch the
                // caller's object.
                QlmAspService.QlmCustomerInfo qlmInfo = FromQlmCustomerInfoToQlmCustomerExInfo(customerInfo);
                EncryptData(qlmInfo, previousEmail);

                webService = GetWebServiceObject(webServiceUrl,
                                             WebServiceDescGen,
                                             enableSoapExtension);

                try
                {
                    // The async SOAP call is blocked on with Result, so this method stays
                    // synchronous for callers and failures arrive as an AggregateException.
                    QlmAspService.AddUserEx3Response responseWithResult = webService.AddUserEx3Async(QlmWebServiceUtils.soapExtension, qlmInfo, updateIfExists, createUserAccount).Result;
                    response = responseWithResult.response;
                }
                catch (AggregateException aggEx)
                {
                    // The fallback to the older AddUserEx2 call runs only when the failure's
                    // HResult equals exactly this value. Any other AggregateException is caught
                    // here without retry, so response keeps its prior value and the result check
                    // below decides the outcome.
                    bool specialError = (uint)aggEx.HResult == 0x80131500;
                    if (specialError)
                    {
                        // The older call takes flat fields rather than a customer object. Only the
                        // e-mail is sent encrypted, as previousEmail. Every other field goes out
                        // exactly as the caller supplied it.
                        response = webService.AddUserEx2Async(QlmWebServiceUtils.soapExtension,
                                                                    customerInfo.Name,
                                                                    previousEmail,
                                                                    customerInfo.Phone,
                                                                    customerInfo.Fax,
                                                                    customerInfo.Mobile,
                                                                    customerInfo.Company,
                                                                    customerInfo.Address1,
                                                                    customerInfo.Address2,
                                                                    customerInfo.City,
                                                                    customerInfo.State,
                                                                    customerInfo.Zip,
                                                                    customerInfo.Country,
                                                                    customerInfo.IP,
                                                                    customerInfo.Notes,
                                                                    customerInfo.AddToMailingList,
                                                                    customerInfo.AffiliateID,
                                                                    updateIfExists,
                                                                    customerInfo.PrivacyConsent).GetAwaiter().GetResult().response;
                    }
                }
            }
        }
        catch (WebException webEx)
        {
            // Only WebException is turned into a response string. Any other exception type raised
            // by the calls above escapes to the caller.
            response = ReportErrorEx("Web Service", webEx, webServiceUrl);
        }

        try
        {
            string validationMessage = string.Empty;
            // Validation is run against the original customerInfo and whatever response came back,
            // including the error text from ReportErrorEx. success is true only when this check
            // passes, not merely when the service answered.
            if (QlmWebServiceUtils.ValidateAddUserResult(customerInfo, response, ref validationMessage))
            {
                success = true;
            }
        }
        catch (WebException webEx)
        {
            response = ReportErrorEx("Web Service", webEx, webServiceUrl);
        }

        return success;
    }

    /// <summary>
    /// Used to modify the contact information of a user account. 
    /// Accounts are located using their e-mail address, therefore the previous 
    /// e-mail address must be given in the previousEmail parameter. An error will be 
    /// returned if the account cannot be found or if the new e-mail address conflicts with 
    /// an existing account.
    /// </summary>
    /// <param name="webServiceUrl">Location of QLM Shared Service.</param>
    /// <param name="previousEmail">Email of user - used to located account to be updated.</param>
    /// <param name="customerName">Customer Name</param>
    /// <param name="customerEmail">Customer Email</param>
    /// <param name="customerPhone">Customer Phone #</param>
    /// <param name="customerFax">Customer Fax #</param>
    /// <param name="customerMobile">Customer Mobile #</param>
    /// <param name="customerCompany">Customer Company</param>
    /// <param name="customerAddress1">Customer Address</param>
    /// <param name="customerAddress2">Customer Address</param>
    /// <param name="customerCity">City</param>
    /// <param name="customerState">State</param>
    /// <param name="customerZip">Zip</param>
    /// <param name="customerCountry">Country</param>
    /// <param name="customerIP">IP/Machine Name</param>
    /// <param name="customerNotes">Customer Nnotes</param>
    /// <param name="includeInMailList">Should customer be added to mailing list.</param>
    /// <param name="response">Response from QLM service</param>
    /// <returns></returns>
    /// <remarks>
    /// <para>Example</para>
    /// <code>
    /// If licenseObj.UpdateUser(txtWebServiceUrl.Text, txtPreviousEmail.Text, txtCustomerName.Text,
    ///                             txtCustomerEmail.Text, txtCustomerPhone.Text, txtCustomerFax.Text,
    ///                             txtCustomerMobile.Text, txtCustomerCompany.Text, txtCustomerAddress.Text, txtCustomerAddress2.Text,
    ///                             txtCustomerCity.Text, txtCustomerState.Text, txtCustomerZip.Text, txtCustomerCountry.Text,
    ///                             txtCustomerIP.Text, txtCustomerNotes.Text, cbCustomerAddToMailingList.Checked, out response) Then
    /// </code>
    /// </remarks>
    public void UpdateUser(string webServiceUrl, string previousEmail, string customerName,
                                             string customerEmail, string customerPhone, string customerFax,
                                             string customerMobile, string customerCompany, string customerAddress1,
                                             string customerAddress2, string customerCity, string customerState,
                                             string customerZip, string customerCountry, string customerIP,
                                             string customerNotes, bool includeInMailList, out string response)
    {

        // Forwards with an empty affiliate ID.
        UpdateUserEx(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile,
                         customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry,
                         customerIP, customerNotes, includeInMailList, string.Empty, out response);
    }

    /// <summary>
    /// Used to modify the contact information of a user account.
    /// Accounts are located using their e-mail address, therefore the previous
    /// e-mail address must be given in the previousEmail parameter. An error will be
    /// returned if the account cannot be found or if the new e-mail address conflicts with
    /// an existing account. New Parameter AffiliateID determinest ownership of activation keys.
    /// </summary>
    /// <param name="webServiceUrl">Location of QLM Shared Service.</param>
    /// <param name="previousEmail">Email of user - used to located account to be updated.</param>
    /// <param name="customerName">Customer Name</param>
    /// <param name="customerEmail">Customer Email</param>
    /// <param name="customerPhone">Customer Phone #</param>
    /// <param name="customerFax">Customer Fax #</param>
    /// <param name="customerMobile">Customer Mobile #</param>
    /// <param name="customerCompany">Customer Company</param>
    /// <param name="customerAddress1">Customer Address</param>
    /// <param name="customerAddress2">Customer Address</param>
    /// <param name="customerCity">City</param>
    /// <param name="customerState">State</param>
    /// <param name="customerZip">Zip</param>
    /// <param name="customerCountry">Country</param>
    /// <param name="customerIP">IP/Machine Name</param>
    /// <param name="customerNotes">Customer Nnotes</param>
    /// <param name="includeInMailList">Should customer be added to mailing list.</param>
    /// <param name="affiliateID">Customer affiliateID</param>
    /// <param name="response">>Response from QLM service</param>
    /// <returns></returns>
    /// <remarks></remarks>
    public void UpdateUserEx(string webServiceUrl, string previousEmail, string customerName,
                                             string customerEmail, string customerPhone, string customerFax,
                                             string customerMobile, string customerCompany, string customerAddress1,
                                             string customerAddress2, string customerCity, string customerState,
                                             string customerZip, string customerCountry, string customerIP,
                                             string customerNotes, bool includeInMailList, string affiliateID, out string response)
    {
        // Forwards with privacyConsent set to false.
        UpdateUserEx2(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile,
                         customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry,
                         customerIP, customerNotes, includeInMailList, affiliateID, false, out response);
    }

    /// <summary>
    /// Used to modify the contact information of a user account. 
    /// Accounts are located using their e-mail address, therefore the previous 
    /// e-mail address must be given in the previousEmail parameter. An error will be 
    /// returned if the account cannot be found or if the new e-mail address conflicts with 
    /// an existing account. New Parameter AffiliateID determinest ownership of activation keys.
    /// privacyConsent - Determines if user has opt-ed to allow sharing of personal data.
    /// </summary>
    /// <param name="webServiceUrl">Location of QLM Shared Service.</param>
    /// <param name="previousEmail">Email of user - used to located account to be updated.</param>
    /// <param name="customerName">Customer Name</param>
    /// <param name="customerEmail">Customer Email</param>
    /// <param name="customerPhone">Customer Phone #</param>
    /// <param name="customerFax">Customer Fax #</param>
    /// <param name="customerMobile">Customer Mobile #</param>
    /// <param name="customerCompany">Customer Company</param>
    /// <param name="customerAddress1">Customer Address</param>
    /// <param name="customerAddress2">Customer Address</param>
    /// <param name="customerCity">City</param>
    /// <param name="customerState">State</param>
    /// <param name="customerZip">Zip</param>
    /// <param name="customerCountry">Country</param>
    /// <param name="customerIP">IP/Machine Name</param>
    /// <param name="customerNotes">Customer Nnotes</param>
    /// <param name="includeInMailList">Should customer be added to mailing list.</param>
    /// <param name="affiliateID">Customer affiliateID</param>
    /// <param name="privacyConsent">Has customer opted-in to sharing personal data.</param>
    /// <param name="response">>Response from QLM service</param>
    /// <returns></returns>
    /// <remarks></remarks>
    public void UpdateUserEx2(string webServiceUrl, string previousEmail, string customerName,
                                             string customerEmail, string customerPhone, string customerFax,
                                             string customerMobile, string customerCompany, string customerAddress1,
                                             string customerAddress2, string customerCity, string customerState,
                                             string customerZip, string customerCountry, string customerIP,
                                             string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, out string response)
    {
        response = "";

        ValidateAuthenticationTag();
        SetWebServiceUrl(webServiceUrl);

        try
        {
            QlmService webService = null;

            // Only the lookup address is encrypted. The new customerEmail and the other fields are
            // passed exactly as given.
            string encPreviousEmail = wsUtils.Encrypt(previousEmail, wsUtils.AuthenticationTag, encryptionEncoding);

            if (IsUsingPortalServiceWithWebApi(webServiceUrl))
            {
                // The web API route and the SOAP route take the same arguments in the same order.
                // Keep both lists in step when adding a field.
                response = UpdateUserWebApi(GetWebApiUrl(webServiceUrl),
                                                    encPreviousEmail,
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
                                                    privacyConsent);
            }
            else
            {
                webService = GetWebServiceObject(webServiceUrl,
                                                WebServiceDescGen,
                                                enableSoapExtension);

                // Unlike the other methods, this one has no retry on an older call, so a server
                // without UpdateUserEx3 surfaces the failure directly.
                response = webService.UpdateUserEx3Async(QlmWebServiceUtils.soapExtension,
                                                    encPreviousEmail,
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
                                                    privacyConsent).GetAwaiter().GetResult().response;
            }
        }
        catch (WebException webEx)
        {
            // Like the other methods, the error text from ReportErrorEx is returned in response.
            // This method has no return value, so the caller has to inspect that text.
            response = ReportErrorEx("Web Service", webEx, webServiceUrl);
        }
    }

    /// <summary>
    /// Used to modify the contact information of a user account.
    /// Accounts are located using their e-mail address, therefore the previous
    /// e-mail address must be given in the previousEmail parameter. An error will be
    /// returned if the account cannot be found or if the new e-mail address conflicts with
    /// an existing account. 
    /// </summary>
    /// <param name="webServiceUrl">Location of QLM Shared Service.</param>
    /// <param name="previousEmail">Email of user - used to located account to be updated.</param>
    /// <param name="customerInfo">Customer information</param>
    /// <param name="response">Response QLM service</param>
    /// <remarks></remarks>
    public void UpdateUserEx3(string webServiceUrl, string previousEmail, IQlmCustomerInfo customerInfo, out string response)
    {
        response = "";

        ValidateAuthenticationTag();
        SetWebServiceUrl(webServiceUrl);

        try
        {
            QlmService webService = null;

            // Accounts are found by the previous e-mail, so that address is what gets encrypted
            // for lookup. customerInfo.Email is sent as supplied.
            string encPreviousEmail = wsUtils.Encrypt(previousEmail, wsUtils.AuthenticationTag, encryptionEncoding);

            if (IsUsingPortalServiceWithWebApi(webServiceUrl))
            {
                // The customer type is converted to the service's enum before sending, on both the
                // web API path and the SOAP path.
                response = UpdateUserWebApiEx(GetWebApiUrl(webServiceUrl),
                                                    encPreviousEmail,
                                                    customerInfo.Name,
                                                    customerInfo.Email,
                                                    customerInfo.Phone,
                                                    customerInfo.Fax,
                                                    customerInfo.Mobile,
                                                    customerInfo.Company,
                                                    customerInfo.Address1,
                                                    customerInfo.Address2,
                                                    customerInfo.City,
                                                    customerInfo.State,
                                                    customerInfo.Zip,
                                                    customerInfo.Country,
                                                    customerInfo.IP,
                                                    customerInfo.Notes,
                                                    customerInfo.AddToMailingList,
                                                    customerInfo.AffiliateID,
                                                    customerInfo.PrivacyConsent,
                                                    QlmService.EnumHelper.ConvertToQlmService(customerInfo.CustomerType));
            }
            else
            {
                webService = GetWebServiceObject(webServiceUrl,
                                                    WebServiceDescGen,
                                                    enableSoapExtension);

                try
                {
                    response = webService.UpdateUserEx4Async(QlmWebServiceUtils.soapExtension,
                                                        encPreviousEmail,
                                                        customerInfo.Name,
                                                        customerInfo.Email,
                                                        customerInfo.Phone,
                                                        customerInfo.Fax,
                                                        customerInfo.Mobile,
                                                        customerInfo.Company,
                                                        customerInfo.Address1,
                                                        customerInfo.Address2,
                                                        customerInfo.City,
                                                        customerInfo.State,
                                                        customerInfo.Zip,
                                                        customerInfo.Country,
                                                        customerInfo.IP,
                                                        customerInfo.Notes,
                                                        customerInfo.AddToMailingList,
                                                        customerInfo.AffiliateID,
                                                        customerInfo.PrivacyConsent,
                                                        QlmService.EnumHelper.ConvertToQlmService(customerInfo.CustomerType)).Result.response;
                }
                catch (AggregateException aggEx)
                {
                    // Same rule as in AddUserEx3: only this exact HResult triggers the retry with
                    // the older UpdateUserEx3 call. Other AggregateExceptions leave response
                    // empty.
                    bool specialError = (uint)aggEx.HResult == 0x80131500;
                    if (specialError)
                    {
                        // The older call has no customer type parameter, so CustomerType is
                        // dropped when this fallback is taken.
                        response = webService.UpdateUserEx3Async(QlmWebServiceUtils.soapExtension,
                                                            encPreviousEmail,
                                                            customerInfo.Name,
                                                            customerInfo.Email,
                                                            customerInfo.Phone,
                                                            customerInfo.Fax,
                                                            customerInfo.Mobile,
                                                            customerInfo.Company,
                                                            customerInfo.Address1,
                                                            customerInfo.Address2,
                                                            customerInfo.City,
                                                            customerInfo.State,
                                                            customerInfo.Zip,
                                                            customerInfo.Country,
                                                            customerInfo.IP,
                                                            customerInfo.Notes,
                                                            customerInfo.AddToMailingList,
                                                            customerInfo.AffiliateID,
                                                            customerInfo.PrivacyConsent).GetAwaiter().GetResult().response;
                    }
                }
            }
        }
        catch (WebException webEx)
        {
            response = ReportErrorEx("Web Service", webEx, webServiceUrl);
        }
    }

    /// <summary>
    /// Add a new organization to the license server.
    /// </summary>
    /// <param name="webServiceUrl">Webservice URL.</param>
    /// <param name="orgInfo">Organization information.</param>
    /// <param name="response">Server response.</param>
    /// <returns></returns>
    public bool AddOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
    {
        bool success = false;
        response = "";

        ValidateAuthenticationTag();
        // This uses ConfigureWebService rather than SetWebServiceUrl, unlike the user methods.
        ConfigureWebService(webServiceUrl);

        try
        {
            QlmService webService = null;

            QlmAspService.QlmOrganizationInfo qlmOrgInfo = FromIQlmOrganizationInfoToQlmOrganizationInfo(orgInfo);

            // Organization e-mails are encrypted with the key from GetDecAuthKey, not with
            // AuthenticationTag as the user methods use. Changing one key does not change the
            // other.
            string orgEmail = wsUtils.Encrypt(orgInfo.GetEmail(), wsUtils.GetDecAuthKey(), encryptionEncoding);

            // The encrypted e-mail is stored on the converted copy before the route is chosen, so
            // the SOAP request below always carries it.
            SetOrganizationInfoEmail(qlmOrgInfo, orgEmail);

            if (IsUsingPortalServiceWithWebApi(webServiceUrl))
            {
                // This is a direct cast to the concrete type. It throws InvalidCastException for
                // other IQlmOrganizationInfo implementations, and that exception is not caught
                // here. The e-mail is then overwritten on the caller's own object.
                QlmOrganizationInfo orgData = (QlmOrganizationInfo)orgInfo;
                SetOrganizationInfoEmail(orgData, orgEmail);

                response = AddOrganizationWebApi(GetWebApiUrl(webServiceUrl), orgData);
            }
            else
            {
                webService = GetWebServiceObject(webServiceUrl,
                                                  WebServiceDescGen,
                                                  enableSoapExtension);

                response = webService.AddOrganizationExAsync(QlmWebServiceUtils.soapExtension, qlmOrgInfo).GetAwaiter().GetResult().response;
            }
        }
        catch (WebException webEx)
        {
            response = ReportErrorEx("Web Service", webEx, webServiceUrl);
        }

        try
        {
            string orgRegLevel = string.Empty;
            ILicenseInfo licInfo = new LicenseInfo();

            // Both the SOAP reply and an error string from ReportErrorEx pass through the same
            // check. Only a reply that validates counts as success.
            if (ValidateCreateOrganizationResult(response, ref licInfo, ref orgRegLevel))
            {
                // A LicenseID of -1 is treated as "none returned", and in that case the caller's
                // organization is left unchanged.
                if ((licInfo.LicenseID != -1))
                {
                    // Writes the server-assigned license ID back onto the caller's orgInfo.
                    SetOrganizationLicenseID(orgInfo, licInfo.LicenseID);
                }
                success = true;
            }
        }
        catch (WebException webEx)
        {
            response = ReportErrorEx("Web Service", webEx, webServiceUrl);
        }

        return success;
    }


    /// <summary>
    /// Update an existing organization on the license server.
    /// </summary>
    /// <param name="webServiceUrl">Webservice URL.</param>
    /// <param name="orgInfo">Organization information.</param>
    /// <param name="response">Server response.</param>
    /// <returns></returns>
    public bool UpdateOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
    {
        bool success = false;
        response = "";

        ValidateAuthenticationTag();
        ConfigureWebService(webServiceUrl);

        try
        {
            QlmService webService = null;


            QlmAspService.QlmOrganizationInfo qlmOrgInfo = FromIQlmOrganizationInfoToQlmOrganizationInfo(orgInfo);

            // Uses the same key as AddOrganization, so stored organization e-mails stay comparable
            // between add and update.
            string orgEmail = wsUtils.Encrypt(orgInfo.GetEmail(), wsUtils.GetDecAuthKey(), encryptionEncoding);

            SetOrganizationInfoEmail(qlmOrgInfo, orgEmail);

            if (IsUsingPortalServiceWithWebApi(webServiceUrl))
            {
                // The same cast applies as in AddOrganization. The caller's object receives the
                // encrypted e-mail.
                QlmOrganizationInfo orgData = (QlmOrganizationInfo)orgInfo;
                SetOrganizationInfoEmail(orgData, orgEmail);

                response = UpdateOrganizationWebApi(GetWebApiUrl(webServiceUrl), orgData);
            }
            else
            {
                webService = GetWebServiceObject(webServiceUrl,
                                               WebServiceDescGen,
                                               enableSoapExtension);

                response = webService.UpdateOrganizationExAsync(QlmWebServiceUtils.soapExtension, qlmOrgInfo).GetAwaiter().GetResult().response;
            }
        }
        catch (WebException webEx)
        {
            response = ReportErrorEx("Web Service", webEx, webServiceUrl);
        }

        try
        {
            string orgRegLevel = string.Empty;
            ILicenseInfo licInfo = new LicenseInfo();

            // The create-organization validator is reused here. Any license ID it parses is
            // ignored, because an update does not assign a new one.
            if (ValidateCreateOrganizationResult(response, ref licInfo, ref orgRegLevel))
            {
                success = true;
            }
        }
        catch (WebException webEx)
        {
            response = ReportErrorEx("Web Service", webEx, webServiceUrl);
        }

        return success;
    }
}
