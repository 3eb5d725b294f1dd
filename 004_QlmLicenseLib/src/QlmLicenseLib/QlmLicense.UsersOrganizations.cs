using System;
using System.Dynamic;
using System.Net;
using System.ServiceModel;

namespace QlmLicenseLib
{
    using QlmLicenseLib.QlmWebService;
    using QlmAspService = QlmLicenseLib.QlmWebService;
    public partial class QlmLicense : IQlmLicense
    {
        /// <summary>
        /// Adds a customer to the web store. The email address will be the user's login name. The email address will be encrypted and sent to the license server using the communication encryption key set through CommunicationEncryptionKey.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the license web store.</param>
        /// <param name="customerInfo">Customer details.</param>
        /// <param name="updateIfExists">If true this method will update the user information if the user already exists.</param>
        /// <param name="createUserAccount">Determines whether a user account should be created on the web store.</param>
        /// <param name="response">The response received from the license server.</param>
        /// <returns>True for success. False otherwise.</returns>
        public bool AddUserEx3(string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();

            // Proxy settings are applied before any request, so both server paths go through the
            // same proxy.
            SetProxySettings(webServiceUrl);

            try
            {
                // The email is encrypted once, up front, and reused on the newer-server path, the
                // SOAP path and the legacy fallback. All three paths therefore send the same
                // ciphertext.
                string encryptedEmail = wsUtils.EncryptString(customerInfo.Email, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The copy is made so that the caller's customerInfo keeps its plain email.
                    // Only the copy carries the encrypted value.
                    var ci = new QlmCustomerInfo(customerInfo);
#pragma warning disable CS0618 // Type or member is obsolete
                    ci.Email = encryptedEmail;
#pragma warning restore CS0618 // Type or member is obsolete
                    response = this.AddUserEx5(GetWebServiceUrl(webServiceUrl), ci, updateIfExists, createUserAccount);
                }
                else
                {
                    // The SOAP object is built from the caller's plain data first. Its Email is
                    // then overwritten, so no unencrypted email is sent on this path.
                    QlmAspService.QlmCustomerInfo aspci = ConvertToSoapCustomerInfo(customerInfo);
                    aspci.Email = encryptedEmail;

                    QlmWebService.QlmService service = GetService(webServiceUrl, GUID, enableSoapExtension);

                    try
                    {
                        // .Result blocks until the SOAP call completes and wraps any fault in an
                        // AggregateException, not a WebException. That is why the inner catch
                        // exists, and why the outer WebException handler does not see these
                        // failures.
                        response = service.AddUserEx5Async(QlmWebServiceUtils.soapExtension, aspci, updateIfExists, createUserAccount).Result.response;
                    }
                    catch(AggregateException exc)
                    {
                        // -2146233088 is the HRESULT that Marshal reports for a plain
                        // System.Exception, which is what the AggregateException from .Result maps
                        // to. Only when it matches does the call fall back to AddUserEx2. Any
                        // other AggregateException is swallowed here, so response stays empty and
                        // ParseResults below decides the outcome.
                        if (System.Runtime.InteropServices.Marshal.GetHRForException(exc) == -2146233088)
                        {
                            // The legacy call takes flat fields, not a customer object. Only the
                            // email is passed encrypted. OrganizationID, LoginName, ExternalID and
                            // the other fields that ConvertToSoapCustomerInfo copies are not sent
                            // on this path.
                            response = service.AddUserEx2Async(
                                                    QlmWebServiceUtils.soapExtension,
                                                    customerInfo.FullName,
                                                    encryptedEmail,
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
                                                    customerInfo.IpAddress,
                                                    customerInfo.Notes,
                                                    customerInfo.IncludeInMailList,
                                                    customerInfo.CreatedByAffiliate,
                                                    updateIfExists,
                                                    customerInfo.PrivacyConsent
                                                    ).Result.response;
                        }
                    }
                }
            }
            catch (WebException exc)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exc, webServiceUrl);
            }

            try
            {
                string comment = string.Empty;
                // A WebException in the call above does not return early. The constructed error
                // response still goes through ParseResults, which is expected to report failure
                // for it. An empty response from a swallowed AggregateException is also judged
                // here.
                if (customerInfo.ParseResults(response, ref comment) == false)
                {
                    return false;
                }
            }
            catch (WebException exc)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exc, webServiceUrl);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates the customer record in the web store.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the license web server.</param>
        /// <param name="previousEmail">The email address before the update.</param>
        /// <param name="customerName">The new customer name.</param>
        /// <param name="customerEmail">The new email address.</param>
        /// <param name="customerPhone">The new phone number.</param>
        /// <param name="customerFax">The new fax number.</param>
        /// <param name="customerMobile">The new mobile number.</param>
        /// <param name="customerCompany">The new company.</param>
        /// <param name="customerAddress1">The new Address1</param>
        /// <param name="customerAddress2">The new Address2</param>
        /// <param name="customerCity">The new city.</param>
        /// <param name="customerState">The new state.</param>
        /// <param name="customerZip">The new zip.</param>
        /// <param name="customerCountry">The new country.</param>
        /// <param name="customerIP">The IP address of the customer.</param>
        /// <param name="customerNotes">The new notes.</param>
        /// <param name="includeInMailList">Set to true if you wish to include the customer in the store's mail list.</param>
        /// <param name="response">The response received from the license server. <see cref="Common.QlmResponseCode"/></param>
        public void UpdateUser(string webServiceUrl, string previousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, Boolean includeInMailList, out string response)
        {
            // This forwards with an empty affiliate ID.
            UpdateUserEx(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, string.Empty, out response);
        }

        /// <summary>
        /// Updates the customer record in the web store.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the license web server.</param>
        /// <param name="previousEmail">The email address before the update.</param>
        /// <param name="customerName">The new customer name.</param>
        /// <param name="customerEmail">The new email address.</param>
        /// <param name="customerPhone">The new phone number.</param>
        /// <param name="customerFax">The new fax number.</param>
        /// <param name="customerMobile">The new mobile number.</param>
        /// <param name="customerCompany">The new company.</param>
        /// <param name="customerAddress1">The new Address1</param>
        /// <param name="customerAddress2">The new Address2</param>
        /// <param name="customerCity">The new city.</param>
        /// <param name="customerState">The new state.</param>
        /// <param name="customerZip">The new zip.</param>
        /// <param name="customerCountry">The new country.</param>
        /// <param name="customerIP">The IP address of the customer.</param>
        /// <param name="customerNotes">The new notes.</param>
        /// <param name="includeInMailList">Set to true if you wish to include the customer in the store's mail list.</param>
        /// <param name="affiliateID">The affiliate ID of the user.</param>
        /// <param name="response">The response received from the license server. <see cref="Common.QlmResponseCode"/></param>
        public void UpdateUserEx(string webServiceUrl, string previousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, Boolean includeInMailList, string affiliateID, out string response)
        {
            // This forwards with privacyConsent set to false, so calling through this overload
            // always sends no consent.
            UpdateUserEx2(webServiceUrl, previousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, false,  out response);
        }

        /// <summary>
        /// Updates the customer record in the web store. The email address will be the user's login name. The email will be encrypted using the communication encryption key set through CommunicationEncryptionKey.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the license web server.</param>
        /// <param name="previousEmail">The email address before the update.</param>
        /// <param name="customerName">The new customer name.</param>
        /// <param name="customerEmail">The new email address.</param>
        /// <param name="customerPhone">The new phone number.</param>
        /// <param name="customerFax">The new fax number.</param>
        /// <param name="customerMobile">The new mobile number.</param>
        /// <param name="customerCompany">The new company.</param>
        /// <param name="customerAddress1">The new Address1</param>
        /// <param name="customerAddress2">The new Address2</param>
        /// <param name="customerCity">The new city.</param>
        /// <param name="customerState">The new state.</param>
        /// <param name="customerZip">The new zip.</param>
        /// <param name="customerCountry">The new country.</param>
        /// <param name="customerIP">The IP address of the customer.</param>
        /// <param name="customerNotes">The new notes.</param>
        /// <param name="includeInMailList">Set to true if you wish to include the customer in the store's mail list.</param>
        /// <param name="affiliateID">The affiliate ID of the user.</param>
        /// <param name="privacyConsent">Customer's consent to have data collected and kept.</param>
        /// <param name="response">The response received from the license server. <see cref="Common.QlmResponseCode"/></param>
        public void UpdateUserEx2(string webServiceUrl, string previousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, Boolean includeInMailList, string affiliateID, bool privacyConsent, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();

            SetProxySettings(webServiceUrl);

            try
            {
                // Only previousEmail is encrypted, with the communication key. customerEmail and
                // the other fields are passed through unchanged to either server.
                string encryptedPreviousEmail = wsUtils.EncryptString(previousEmail, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // This resolves to a different UpdateUserEx2 overload, one that takes no out
                    // parameter and returns the response string. It is not a recursive call to
                    // this method.
                    response = this.UpdateUserEx2(GetWebServiceUrl(webServiceUrl), encryptedPreviousEmail, customerName, customerEmail, customerPhone, customerFax, customerMobile, customerCompany, customerAddress1, customerAddress2, customerCity, customerState, customerZip, customerCountry, customerIP, customerNotes, includeInMailList, affiliateID, privacyConsent);
                }
                else
                {
                    QlmWebService.QlmService service = GetService(webServiceUrl, GUID, enableSoapExtension);
                    response = service.UpdateUserEx2Async(QlmWebServiceUtils.soapExtension,
                                                                 encryptedPreviousEmail,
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
                                                                 privacyConsent).Result.response;
                }
            }
            catch (System.Net.WebException exc)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer,
                                                        exc,
                                                        webServiceUrl);
            }
        }

        /// <summary>
        /// Updates the customer record in the web store. The email address will be the user's login name. The email will be encrypted using the communication encryption key set through CommunicationEncryptionKey.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the license web server.</param>
        /// <param name="previousEmail">The email address before the update.</param>
        /// <param name="customerInfo">New values for the customer.</param>
        /// <param name="response">The response received from the license server.</param>
        public void UpdateUserEx3(string webServiceUrl, string previousEmail, IQlmCustomerInfo customerInfo, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();

            SetProxySettings(webServiceUrl);

            try
            {
                string encryptedPreviousEmail = wsUtils.EncryptString(previousEmail, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // This is the UpdateUserEx3 overload that returns a string. It sends
                    // OrganizationInfo.OrganizationID, so customerInfo.OrganizationInfo must be
                    // non-null here and on the SOAP path.
                    response = this.UpdateUserEx3(GetWebServiceUrl(webServiceUrl),
                                                  encryptedPreviousEmail,
                                                  customerInfo.FullName,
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
                                                  customerInfo.IpAddress,
                                                  customerInfo.Notes,
                                                  customerInfo.IncludeInMailList,
                                                  customerInfo.CreatedByAffiliate,
                                                  customerInfo.PrivacyConsent,
                                                  customerInfo.OrganizationInfo.OrganizationID
                                                  );
                }
                else
                {
                    QlmService service = GetService(webServiceUrl, GUID, enableSoapExtension);

                    try
                    {
                        response = service.UpdateUserEx3Async(QlmWebServiceUtils.soapExtension,
                                                                         encryptedPreviousEmail,
                                                                         customerInfo.FullName,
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
                                                                         customerInfo.IpAddress,
                                                                         customerInfo.Notes,
                                                                         customerInfo.IncludeInMailList,
                                                                         customerInfo.CreatedByAffiliate,
                                                                         customerInfo.PrivacyConsent,
                                                                         customerInfo.OrganizationInfo.OrganizationID).Result.response;
                    }
                    catch (AggregateException exc)
                    {
                        // This uses the same HRESULT test as AddUserEx3. On a match the update is
                        // retried through UpdateUserEx2Async, which has no organization parameter,
                        // so the customer's OrganizationID is dropped on that path. Other
                        // AggregateExceptions leave response empty.
                        if (System.Runtime.InteropServices.Marshal.GetHRForException(exc) == -2146233088)
                        {
                            // Only the previous email is encrypted. The new email in
                            // customerInfo.Email goes out as given on every path of this method.
                            response = service.UpdateUserEx2Async(QlmWebServiceUtils.soapExtension,
                                                                         encryptedPreviousEmail,
                                                                         customerInfo.FullName,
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
                                                                         customerInfo.IpAddress,
                                                                         customerInfo.Notes,
                                                                         customerInfo.IncludeInMailList,
                                                                         customerInfo.CreatedByAffiliate,
                                                                         customerInfo.PrivacyConsent).Result.response;
                        }
                    }
                }
            }
            catch (System.Net.WebException exc)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer,
                                                        exc,
                                                        webServiceUrl);
            }
        }

        /// <summary>
        /// Adds the specified organization to the web store.
        /// The license server must be configured and have encryption keys set to use this method. 
        /// Machine should must set <see cref="QlmLicense.AdminEncryptionKey"/>.
        /// Other encryption keys may also need to be set.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the license web server.</param>
        /// <param name="orgInfo">The organization information. Note that not all fields have to be set in this object.</param>
        /// <param name="response">The response received from the license server. <see cref="Common.QlmResponseCode"/></param>
        /// <returns>True for success. False on error.</returns>
        public Boolean AddOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            // Organization methods set up the proxy through ConfigureWebServiceProxy, whereas
            // customer methods use SetProxySettings.
            ConfigureWebServiceProxy(webServiceUrl);

            try
            {
                // Conversion happens before the server check, so oi is built even when the
                // newer-server path ends up using oiNew instead.
                QlmAspService.QlmOrganizationInfo oi = ConvertQlmOrganizationInfo(orgInfo);

                // The organization name is encrypted with the admin key, not the communication
                // key. A server that expects the other key will fail to decode it.
                string encryptedMachineID = wsUtils.EncryptString(orgInfo.OrganizationName, wsUtils.AdminEncryptionKey, encryptionEncoding);
                oi.OrganizationName = encryptedMachineID;

                if (UseNetCoreServer(webServiceUrl))
                {
                    // The newer server takes its own QlmOrganizationInfo type. The encrypted name
                    // is set on both objects so that each path sends ciphertext, never the plain
                    // name.
                    var oiNew = new QlmOrganizationInfo(orgInfo);
                    oiNew.OrganizationName = encryptedMachineID;
                    response = this.AddOrganization(GetWebServiceUrl(webServiceUrl), oiNew);
                }
                else
                {
                    QlmWebService.QlmService service = GetService(webServiceUrl, GUID, enableSoapExtension);
                    response = service.AddOrganizationAsync(QlmWebServiceUtils.soapExtension, oi).Result.response;
                }
            }
            catch (System.Net.WebException exc)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exc, webServiceUrl);
            }

            try
            {
                string comment = string.Empty;
                ILicenseInfo licenseInfo = new LicenseInfo();

                // ParseResults fills licenseInfo from the response. Only OrganizationID is used
                // from it, and only by AddOrganization.
                if (ParseResults(response, ref licenseInfo, ref comment) == false)
                {
                    return false;
                }
                // A value of -1 means the response carried no organization ID. In that case the
                // caller's orgInfo keeps whatever ID it had. Otherwise the server-assigned ID is
                // written back into the caller's object.
                if (licenseInfo.OrganizationID != -1)
                {
                    orgInfo.OrganizationID = licenseInfo.OrganizationID;
                }
            }
            catch (System.Net.WebException exc)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exc, webServiceUrl);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates the given organization in the web store. The license server must be configured and have encryption keys set to use this method.
        /// Machine should also set both <see cref="QlmLicense.CommunicationEncryptionKey"/> and
        /// <see cref="QlmLicense.AdminEncryptionKey"/> before calling this method.
        /// The AdminEncryptionKey will be used to encrypt the organization name.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the license web server.</param>
        /// <param name="orgInfo">The new organization information. Note that not all fields have to be set in this object.</param>
        /// <param name="response">The response received from the license server. <see cref="Common.QlmResponseCode"/></param>
        /// <returns>True for success. False on error.</returns>
        public Boolean UpdateOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
        {
            DisplayNagDialog();

            response = string.Empty;

            ConfigureWebServiceProxy(webServiceUrl);

            try
            {
                QlmAspService.QlmOrganizationInfo oi = ConvertQlmOrganizationInfo(orgInfo);

                // The name is encrypted with AdminEncryptionKey. Other fields, including
                // OrganizationID, are sent as they are.
                string encryptedOrgName = wsUtils.EncryptString(orgInfo.OrganizationName, wsUtils.AdminEncryptionKey, encryptionEncoding);
                oi.OrganizationName = encryptedOrgName;

                if (UseNetCoreServer(webServiceUrl))
                {
                    var oiNew = new QlmOrganizationInfo(orgInfo);
                    oiNew.OrganizationName = encryptedOrgName;
                    response = this.UpdateOrganization(GetWebServiceUrl(webServiceUrl), oiNew);
                }
                else
                {
                    QlmWebService.QlmService service = GetService(webServiceUrl, GUID, enableSoapExtension);
                    response = service.UpdateOrganizationAsync(QlmWebServiceUtils.soapExtension, oi).Result.response;
                }
            }
            catch (System.Net.WebException exc)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exc, webServiceUrl);
            }

            try
            {
                string comment = string.Empty;
                ILicenseInfo licenseInfo = new LicenseInfo();

                // The parsed licenseInfo is discarded. Success depends only on what ParseResults
                // returns.
                if (ParseResults(response, ref licenseInfo, ref comment) == false)
                {
                    return false;
                }
            }
            catch (System.Net.WebException exc)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exc, webServiceUrl);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes the organization associated with the given organization information. The license server must be configured
        /// and have encryption keys set to use this method.
        /// Machine should also set both <see cref="QlmLicense.CommunicationEncryptionKey"/> and
        /// <see cref="QlmLicense.AdminEncryptionKey"/> before calling this method.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the license web server.</param>
        /// <param name="orgInfo">The organization information of the organization being deleted.</param>
        /// <param name="response">The response received from the license server. <see cref="Common.QlmResponseCode"/></param>
        /// <returns>True for success. False on error.</returns>
        public Boolean DeleteOrganization(string webServiceUrl, IQlmOrganizationInfo orgInfo, out string response)
        {
            DisplayNagDialog();

            response = string.Empty;

            ConfigureWebServiceProxy(webServiceUrl);

            try
            {
                QlmAspService.QlmOrganizationInfo oi = ConvertQlmOrganizationInfo(orgInfo);

                // Deletion sends the whole organization record with an encrypted name, not just
                // the ID.
                string encryptedOrgName = wsUtils.EncryptString(orgInfo.OrganizationName, wsUtils.AdminEncryptionKey, encryptionEncoding);
                oi.OrganizationName = encryptedOrgName;

                if (UseNetCoreServer(webServiceUrl))
                {
                    var oiNew = new QlmOrganizationInfo(orgInfo);
                    oiNew.OrganizationName = encryptedOrgName;
                    response = this.DeleteOrganization(GetWebServiceUrl(webServiceUrl), oiNew);
                }
                else
                {
                    QlmWebService.QlmService service = GetService(webServiceUrl, GUID, enableSoapExtension);
                    response = service.DeleteOrganizationAsync(QlmWebServiceUtils.soapExtension, oi).Result.response;
                }
            }
            catch (System.Net.WebException exc)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exc, webServiceUrl);
            }

            try
            {
                string comment = string.Empty;
                ILicenseInfo licenseInfo = new LicenseInfo();

                if (ParseResults(response, ref licenseInfo, ref comment) == false)
                {
                    return false;
                }
            }
            catch (System.Net.WebException exc)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exc, webServiceUrl);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the given organization in the web store. The license server must be configured and have encryption keys set to use this method.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the license web server.</param>
        /// <param name="orgID">The ID of the organization.</param>
        /// <param name="orgName">Organization name to verify.</param>
        /// <returns>The organization information, or null on failure.</returns>
        public IQlmOrganizationInfo GetOrganization(string webServiceUrl, int orgID, string orgName)
        {
            DisplayNagDialog();

            QlmAspService.QlmOrganizationInfo aspOrgInfo = null;

            ConfigureWebServiceProxy(webServiceUrl);

            try
            {
                QlmOrganizationInfo oi = new QlmOrganizationInfo();
                oi.OrganizationName = orgName;
                oi.OrganizationID = orgID;

                // Only the name is encrypted. orgID is sent in the clear, and the server receives
                // both so it can check that they match.
                string encryptedOrgName = wsUtils.EncryptString(oi.OrganizationName, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // On the newer server the result is returned directly. The null check below
                    // applies only to the SOAP path.
                    return QlmLicenseWebServiceExtensions.ParseOrganizationResponse(QlmLicenseWebServiceExtensions.GetOrganization(this, GetWebServiceUrl(webServiceUrl), orgID, encryptedOrgName));
                }
                else
                {
                    QlmWebService.QlmService service = GetService(webServiceUrl, GUID, enableSoapExtension);
                    GetOrganizationRequest request = new GetOrganizationRequest(QlmWebServiceUtils.soapExtension, orgID, encryptedOrgName);
                    GetOrganizationResponse response = service.GetOrganizationAsync(request).Result;
                    aspOrgInfo = response.organizationInfo;
                }

            }
            catch (System.Net.WebException exc)
            {
                // The error response is built but discarded. A WebException therefore yields null
                // to the caller, with no detail given.
                ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exc, webServiceUrl);
            }

            // aspOrgInfo is null on a WebException, and also when the server returns no
            // organization. Both cases return null.
            if (aspOrgInfo != null)
            {
                return ConvertAspOrganizationInfo(aspOrgInfo);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// This returns null for null input. The date fields are parsed with the server's fixed
        /// format under the invariant culture.
        /// </summary>
        internal static LicenseInfo ConvertAspLicenseInfo(QlmAspService.LicenseInfo info)
        {
            if (info == null) 
                return null;

            LicenseInfo newLI = new LicenseInfo();
            try
            {

                // If any ParseExact throws, the empty catch stops the copy at that field. The
                // object is still returned, with every later field left at its default. For
                // example, a bad expiryDate leaves Features through OrganizationID unset. Field
                // order therefore decides what survives.
                newLI.ActivationDate = DateTime.ParseExact(info.activationDate, Common.AspQlmLicenseServer.c_DateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
                newLI.ActivationKey = info.avkey;
                newLI.MaintenanceRenewalDate = DateTime.ParseExact(info.maintenanceRenewalDate, Common.AspQlmLicenseServer.c_DateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
                newLI.Company = info.userCompany;
                newLI.Country = info.country;
                newLI.ComputerKey = info.pckey;
                newLI.ComputerID = info.computerID;
                newLI.ComputerName = info.computerName;
                newLI.Duration = info.duration;
                newLI.Email = info.userEmail;
                newLI.ExpiryDate = DateTime.ParseExact(info.expiryDate, Common.AspQlmLicenseServer.c_DateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
                newLI.Features = info.features;
                newLI.FloatingLicenseLocation = info.floatingLicenseLocation;
                newLI.FullName = info.userFullName;
                newLI.LicenseModel = (QlmLicenseLib.ELicenseModel)info.licenseModel;
                newLI.OrderID = info.orderID;
                newLI.ReceiptID = info.receiptID;
                newLI.ProductID = info.productID;
                newLI.MajorVersion = info.majorVersion;
                newLI.MinorVersion = info.minorVersion;
                newLI.NumLicenses = info.numLicenses;
                newLI.FloatingSeats = info.floatingSeats;
                newLI.UserData = info.userData;
                newLI.AffiliateID = info.affiliateID;
                newLI.UserID = info.userID;
                newLI.ComputerType = (QlmLicenseLib.EComputerType)info.computerType;
                newLI.OrderStatus = (QlmLicenseLib.EOrderStatus)info.orderStatus;
                newLI.Comment = info.comment;
                newLI.LegacyKey = info.legacyKey;
                newLI.GenericLicense = info.genericLicense;
                newLI.AvailableLicenses = info.availableLicenses;
                newLI.RevokedLicense = info.disabled;
                newLI.OrderDate = DateTime.ParseExact(info.orderDate, Common.AspQlmLicenseServer.c_DateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
                newLI.ActivationCount = info.activationCount;
                newLI.ProductProperties = info.productProperties;
                newLI.BundleID = info.bundleID;
                newLI.ProductName = info.productName;
                newLI.MaxReleaseCount = info.maxReleaseCount;
                newLI.MaxReleasePeriodInDays = info.maxReleasePeriodInDays;
                newLI.OrganizationID = info.organizationID;
            }
            catch { }

            return newLI;
        }

        /// <summary>
        /// OrganizationID is read through ci.OrganizationInfo, so a null OrganizationInfo throws
        /// here. Email is copied as given, and callers overwrite it with the encrypted value.
        /// </summary>
        private QlmAspService.QlmCustomerInfo ConvertToSoapCustomerInfo(IQlmCustomerInfo ci)
        {
            return new QlmAspService.QlmCustomerInfo()
            {
                Address1 = ci.Address1,
                Address2 = ci.Address2,
                City = ci.City,
                Company = ci.Company,
                Country = ci.Country,
                CreatedByAffiliate = ci.CreatedByAffiliate,
                CreationDate = ci.CreationDate,
                CustomerID = ci.CustomerID,
                Email = ci.Email,
                Fax = ci.Fax,
                FullName = ci.FullName,
                IncludeInMailList = ci.IncludeInMailList,
                IpAddress = ci.IpAddress,
                LoginName = ci.LoginName,
                Mobile = ci.Mobile,
                ModifiedDate = ci.ModifiedDate,
                Notes = ci.Notes,
                OrganizationID = ci.OrganizationInfo.OrganizationID,
                Phone = ci.Phone,
                PrivacyConsent = ci.PrivacyConsent,
                PrivacyConsentLastUpdate = ci.PrivacyConsentLastUpdate,
                State = ci.State,
                TransientData = ci.TransientData,
                Zip = ci.Zip,
                UserData1 = ci.UserData1,
                ExternalID = ci.ExternalID,
                EmailDistributionList = ci.EmailDistributionList
            };
        }

        /// <summary>
        /// This is a field-by-field copy with no encryption. Callers replace OrganizationName with
        /// the encrypted value afterwards.
        /// </summary>
        public static QlmAspService.QlmOrganizationInfo ConvertQlmOrganizationInfo(IQlmOrganizationInfo oi)
        {
            return new QlmAspService.QlmOrganizationInfo()
            {
                PrimaryContactID = oi.PrimaryContactID,
                SecondaryContactID = oi.SecondaryContactID,
                OrganizationName = oi.OrganizationName,
                OrganizationID = oi.OrganizationID,
                OrganizationNotes = oi.OrganizationNotes,
                AllowOrganizationUsersToAcquireLicenses = oi.AllowOrganizationUsersToAcquireLicenses,
                UserGroupID = oi.UserGroupID,
                Domains = oi.Domains
            };
        }

        /// <summary>
        /// The array is sized to ArgumentList.Count, so an empty list gives a zero-length array.
        /// Each Value is sent as a string via ToString, so a null Value throws and the original
        /// type is kept only in Type.
        /// </summary>
        public static QlmAspService.QlmArguments ConvertQlmArguments(QlmArguments qlmArguments)
        {
            QlmAspService.QlmArguments argument = new QlmAspService.QlmArguments();
            argument.ArgumentList = new QlmAspService.QlmArgument[qlmArguments.ArgumentList.Count];
            for (int i = 0; i < qlmArguments.ArgumentList.Count; i++)
            {
                argument.ArgumentList[i] = new QlmAspService.QlmArgument()
                {
                    Name = qlmArguments.ArgumentList[i].Name,
                    Type = qlmArguments.ArgumentList[i].Type,
                    Value = qlmArguments.ArgumentList[i].Value.ToString()
                };
            }
            return argument;
        }

        /// <summary>
        /// This copies fields as received. The returned OrganizationName is not decrypted here. A
        /// null oi throws, and GetOrganization only calls this after a null check.
        /// </summary>
        public static IQlmOrganizationInfo ConvertAspOrganizationInfo(QlmAspService.QlmOrganizationInfo oi)
        {
            QlmOrganizationInfo newQlmOrgInfo = new QlmOrganizationInfo();
            newQlmOrgInfo.PrimaryContactID = oi.PrimaryContactID;
            newQlmOrgInfo.SecondaryContactID = oi.SecondaryContactID;
            newQlmOrgInfo.OrganizationName = oi.OrganizationName;
            newQlmOrgInfo.OrganizationID = oi.OrganizationID;
            newQlmOrgInfo.OrganizationNotes = oi.OrganizationNotes;
            newQlmOrgInfo.AllowOrganizationUsersToAcquireLicenses = oi.AllowOrganizationUsersToAcquireLicenses;
            newQlmOrgInfo.UserGroupID = oi.UserGroupID;
            newQlmOrgInfo.Domains = oi.Domains;

            return newQlmOrgInfo;
        }
    }
}
